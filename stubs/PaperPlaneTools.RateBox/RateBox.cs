// Stand-in for PaperPlaneTools' RateBox, the store-rating prompt (not its author's code), written from its callers (RateBoxLogicNode, ThankYouSceneControl).
// No store here: it shows nothing and only records that it was asked.
using System.Collections.Generic;

namespace PaperPlaneTools
{
    public class RateBox
    {
        public enum ShowType
        {
            InGame,
            ThankYouScren
        }

        private static RateBox _instance;
        public static RateBox Instance
        {
            get { return _instance ?? (_instance = new RateBox()); }
        }

        private readonly List<ShowType> _showRequests = new List<ShowType>();

        /// <summary>Every Show asked for, in order.</summary>
        public IList<ShowType> ShowRequests
        {
            get { return _showRequests.AsReadOnly(); }
        }

        /// <summary>The store page to rate the game on; none here unless the host sets one.</summary>
        public string RateUrl { get; set; } = string.Empty;

        /// <summary>Whether the system's own iOS 10.3+ rating prompt is used: never here.</summary>
        public bool UsingRateboxOnIos103Plus()
        {
            return false;
        }

        public void Show(ShowType showType)
        {
            _showRequests.Add(showType);
        }
    }
}
