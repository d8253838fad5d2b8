/*
 * MessageBroker messages: an init request with ad logic and a callback, plus reward and removal
 * signals.
 */
using ByteDance.Union;
using System;
namespace Ads.Message
{
    public class InitAdsMessage {
        public AdLogic _AdLogic;
        public Action<AdType, AdBasicFunction> _InitCallback;
    }
    public class GetRewardMessage { }
    public class AdRemovedMessage { }
}
