/*
 * Defines serializable value types and enums for lists, labels, label names, subscription state
 * and board preferences. They hold data only, with no logic. The two collection structs each wrap
 * an array of the empty List or Label struct in a single field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EasyFeedback.APIs
{
    [Serializable]
	public struct ListCollection
	{
		/// <summary>
		/// List declares no fields, so each element of this array carries no data.
		/// </summary>
		public List[] lists;
	}
	[Serializable]
    public struct LabelCollection
    {
        public Label[] labels;
    }
    [Serializable]
    public struct List
    {
    }
    [Serializable]
    public struct Label
    {
    }
    [Serializable]
    public struct LabelNames
    {
        public string green;
        public string yellow;
        public string orange;
        public string red;
        public string purple;
        public string blue;
        public string sky;
        public string lime;
    }

    [Serializable]
    public struct Subscribed
    {
        public bool _value;
    }

    [Serializable]
    public struct Prefs
    {
        /// <summary>
        /// Each preference is nullable, so an unset value is null rather than false or the enum's
        /// first member.
        /// </summary>
        public PermissionLevel? permissionLevel;
        public AccessibilityLevel? voting;
        public AccessibilityLevel? comments;
        public Invitations? invitations;
        public bool? selfJoin;
        public bool? cardCovers;
        public CardAgeMode? cardAging;
        public bool? calendarFeedEnabled;
        public string background;
        /// <summary>
        /// Typed as object, so the field can hold a value of any shape.
        /// </summary>
        public System.Object backgroundImage;
        public System.Object backgroundImageScaled;
        public bool? backgroundTile;
        public string backgroundBrightness;
        public string backgroundColor;
        public bool? canBePublic;
        public bool? canBeOrg;
        public bool? canBePrivate;
        public bool? canInvite;
    }

    public enum PermissionLevel
    {
        org,
        /// <summary>
        /// The @ prefix lets the C# keywords private and public serve as member names, so these
        /// members are named exactly private and public.
        /// </summary>
        @private,
        @public
    }

    public enum Invitations
    {
        admins,
        members
    }
}
