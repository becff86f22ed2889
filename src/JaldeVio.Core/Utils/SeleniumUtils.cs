/*
 * Opens a maximized Chrome session for Selenium and ends every running process named chromedriver.
 */
using System;
using System.Diagnostics;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using Serilog;

namespace JaldeVio.Core.Utils
{
    public static class SeleniumUtils
    {
        public static IWebDriver GetChromeWebDriver()
        {
            var options = new ChromeOptions();
            options.AddArgument("--start-maximized");
            return new ChromeDriver(options);
        }

        /// <summary>
        /// Ends the chromedriver processes left behind by earlier runs.
        /// </summary>
        public static void CleanUpChromeDrivers()
        {
            foreach (var process in Process.GetProcessesByName("chromedriver"))
            {
                try
                {
                    // Kill(true) ends the whole process tree, so any browsers a driver started end
                    // too. It also reaches drivers opened in this run, so call the clean-up before
                    // GetChromeWebDriver, not after. A process that has already exited or cannot
                    // be ended is only logged at debug level, and the loop goes on.
                    process.Kill(true);
                }
                catch (Exception e)
                {
                    Log.Debug(e, "Failed to end chromedriver {0}", process.Id);
                }
            }
        }
    }
}
