/*
 * Serializable data records for a board, a wrapper that holds an array of boards, and two named
 * enumerations. None of these types has any behaviour.
 */
using System;

namespace EasyFeedback.APIs
{
    [Serializable]
    public struct Board 
    {
        public string id;
        public string name;
        public string desc;
        public object descData;
        public bool closed;
        public string idOrganization;
        public bool pinned;
        public string url;
        public string shortUrl;
        public Prefs prefs;
        public LabelNames labelNames;
    }

    [Serializable]
    public struct BoardCollection
    {
        public Board[] boards;
    }


    public enum AccessibilityLevel 
    {
        disabled,
        members,
        observers,
        org,
        // ReSharper disable once InconsistentNaming
        @public
    }

    public enum CardAgeMode 
    {
        regular,
        pirate
    }
}
