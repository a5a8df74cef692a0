/*
 * Interns identifier strings without regard to case. Each distinct trimmed, invariant-lowercase
 * form maps to one shared registry entry, and a StringID only holds a reference to that entry.
 * Equality and hashing are reference checks on the entry, so comparing two IDs does no string
 * work. Entries are never removed, so the registry grows with every new string it sees.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DRARITEC.Generic {
    public struct StringID : IEquatable<StringID>, IComparable<StringID> {
        private class Entry {
            public string OrigStr;
            public string LowcaseStr;
        }

        private static readonly Dictionary<string, Entry> Registry;
        private static readonly Entry NullEntry;
        private readonly Entry _entry;

        /// <summary>
        /// A default StringID, such as an unset field, has no entry and stands for the empty string.
        /// </summary>
        private Entry _id {
            get { return _entry ?? NullEntry; }
        }

        public StringID(string str) {
            // Null, empty and whitespace-only input all map to the empty key, which the static
            // constructor registers as NullEntry, so IsEmpty is true for all of them. For example,
            // "Jump " and "JUMP" share one entry, and ToString returns whichever spelling was seen
            // first, untrimmed.
            var lowcase_str = (str == null) ? string.Empty : str.ToLower(CultureInfo.InvariantCulture).Trim();
            if (!Registry.TryGetValue(lowcase_str, out _entry)) {
                Registry[lowcase_str] = _entry = new Entry() {OrigStr = str, LowcaseStr = lowcase_str};
            }
        }

        /// <summary>
        /// Runs before any instance is built, so the empty key is already taken by NullEntry when
        /// the first constructor looks it up.
        /// </summary>
        static StringID() {
            Registry = new Dictionary<string, Entry>();
            NullEntry = new Entry() {OrigStr = string.Empty, LowcaseStr = string.Empty};
            Registry[string.Empty] = NullEntry;
        }

        /// <summary>
        /// Entry does not override GetHashCode, so this is a reference hash and agrees with the
        /// reference equality below.
        /// </summary>
        public override int GetHashCode() {
            return _id.GetHashCode();
        }

        public bool IsEmpty() {
            return ReferenceEquals(_id, NullEntry);
        }

        public bool IsNotEmpty() {
            return !ReferenceEquals(_id, NullEntry);
        }

        public bool Equals(StringID other) {
            return ReferenceEquals(_id, other._id);
        }

        public override bool Equals(object other) {
            return other is StringID && ReferenceEquals(_id, ((StringID) other)._id);
        }

        public static bool operator ==(StringID id1, StringID id2) {
            return ReferenceEquals(id1._id, id2._id);
        }

        public static bool operator !=(StringID id1, StringID id2) {
            return !ReferenceEquals(id1._id, id2._id);
        }

        /// <summary>
        /// Orders by the lowercase form with an ordinal comparison, so two IDs that are equal
        /// always compare as 0.
        /// </summary>
        public int CompareTo(StringID other) {
            return string.Compare(_id.LowcaseStr, other._id.LowcaseStr, StringComparison.Ordinal);
        }

        public override string ToString() {
            return _id.OrigStr;
        }

        public string ToLowcaseString() {
            return _id.LowcaseStr;
        }

        public static implicit operator StringID(string str) {
            return new StringID(str);
        }

        public static implicit operator string(StringID id) {
            return id._id.OrigStr;
        }

        public static int RegistrySize() {
            return Registry.Count;
        }
    }
}
