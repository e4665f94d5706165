/*
 * Reports a false condition as an App Center Analytics "AssertionFailed" event with the message
 * and current stack trace, then returns without throwing, so execution continues.
 */
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;

namespace GalreRo.Utils
{
    public static class AxAssert
    {
        public static void Do(bool condition, string message = "[NONE]")
        {
            if (!condition)
            {
                Analytics.TrackEvent("AssertionFailed", new Dictionary<string, string>
                {
                    ["Message"] = message,
                    ["StackTrace"] = Environment.StackTrace
                });
            }
        }
    }
}
