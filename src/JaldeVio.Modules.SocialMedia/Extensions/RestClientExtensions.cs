/*
 * Repeats a RestSharp call until it succeeds, up to six calls in all. The waits between calls
 * double each time, starting at 10 seconds.
 */
using RestSharp;
using Serilog;

using System;
using System.Net;
using System.Threading;

namespace JaldeVio.Modules.SocialMedia.Extensions
{
    public static class RestClientExtensions
    {
        public static T WithRetry<T>(this IRestClient client, Func<IRestClient, T> Body) where T : IRestResponse
        {
            var response = Body(client);
            for (var i = 0; i < 5; i++)
            {
                if (response.IsSuccessful)
                {
                    return response;
                }

                // The delays are 10, 20, 40, 80 and 160 seconds, so a call that never succeeds
                // blocks the thread for 310 seconds in total.
                var delay = 10 * 1000 * (int)Math.Pow(2, i);
                Log.Verbose("Waiting {0}ms for delay", delay);
                Thread.Sleep(delay);

                client.CookieContainer = new CookieContainer();
                response = Body(client);
            }
            return response; // unsuccessful attempt
        }
    }
}
