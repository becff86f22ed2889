// Stand-in for DotNetSeleniumExtras.WaitHelpers, which is not served here: the two wait
// conditions that the desktop program calls, working on Selenium for WebDriverWait.Until.
using OpenQA.Selenium;

namespace SeleniumExtras.WaitHelpers
{
    public static class ExpectedConditions
    {
        /// <summary>
        /// The element found by the locator once it is displayed; null while it is missing or hidden.
        /// </summary>
        public static Func<IWebDriver, IWebElement> ElementIsVisible(By locator) => driver =>
        {
            try
            {
                var element = driver.FindElement(locator);
                return element.Displayed ? element : null;
            }
            catch (Exception e) when (e is NoSuchElementException or StaleElementReferenceException)
            {
                return null;
            }
        };

        public static Func<IWebDriver, IWebElement> ElementToBeClickable(By locator) => driver =>
        {
            var element = ElementIsVisible(locator)(driver);
            return element is { Enabled: true } ? element : null;
        };

        /// <summary>
        /// The element once it is displayed and enabled; null while it is not, or has left the page.
        /// </summary>
        public static Func<IWebDriver, IWebElement> ElementToBeClickable(IWebElement element) => _ =>
        {
            try
            {
                return element.Displayed && element.Enabled ? element : null;
            }
            catch (StaleElementReferenceException)
            {
                return null;
            }
        };
    }
}
