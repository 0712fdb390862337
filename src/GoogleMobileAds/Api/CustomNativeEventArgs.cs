/*
 * Event data carrying the custom native template ad for an event.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd { get; set; }

        public CustomNativeEventArgs() { }
    }
}
