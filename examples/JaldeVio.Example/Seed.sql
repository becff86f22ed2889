-- The example's input: one shop's review pages on each site, and VINs to decode (the last one
-- cannot be decoded). The addresses are those of the services stand-in in appsettings.json.
USE AutoRepairSMS
GO
INSERT INTO SocialMediaUrls (BigID, AccountID, SMSite, Url) VALUES
    ('B100', 101, 'GoogleReview', 'http://127.0.0.1:5080/maps/place/Joes+Garage/data=!4m2!1s0x0:0x1a2b3c4d,!8m2'),
    ('B100', 101, 'yelp', 'http://127.0.0.1:5080/biz/joes-garage-austin'),
    ('B100', 101, 'SureCriticReviewsURL', 'http://127.0.0.1:5080/surecritic/joes-garage');
INSERT INTO Vins (Vin, Vin8, Vin10) VALUES
    ('1HGCM82633A004352', '1HGCM826', '3'),
    ('5YJ3E1EA7KF317000', '5YJ3E1EA', 'K'),
    ('1FTFW1ET5DFC10312', '1FTFW1ET', 'D'),
    ('1ZZZZ99990A000000', '1ZZZZ999', '0');
GO
