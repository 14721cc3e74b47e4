using System;

namespace Lornevia.ShipAndEnvironmentData.Motion
{
    /// <summary>
    /// Registry of motion-sensor data formats; each entry pairs an internal name with a name shown
    /// to the user, and lookups go both ways.
    /// </summary>
    class MotionProtocol
    {
        private class Protocol
        {
            // Fields:
            private string name;
            private string displayName;
            private int index = -1;  // index position

            // Constructor
            public Protocol(int index, string name, string displayName)
            {
                this.index = index;
                this.name = name;
                this.displayName = displayName;
            }

            // Accessors
            public int Index { get { return index; } }
            public string Name { get { return name; } }
            public string DisplayName { get { return displayName; } }
        }
        /// <summary>
        /// Next index to hand out; it only grows, so each added protocol's index equals its
        /// position in protocolList.
        /// </summary>
        private int protocolIndex = 0;
        private System.Collections.ArrayList protocolList = new System.Collections.ArrayList();

        // Constructor
        internal MotionProtocol() { }

        /// <summary>
        /// Adds a new protocol to the list
        /// </summary>
        public void AddProtocol(string protocolName, string displayName)
        {
            // Index lookups read protocolList[index] directly, which relies on entries being
            // appended in index order and never removed.
            protocolList.Add(new Protocol(protocolIndex++, protocolName, displayName));
        }

        /// <summary>
        /// Gets the index position belonging to a protocol name
        /// </summary>
        public int GetIndexFromProtocolName(String protocolName)
        {
            // Null or empty names never match; -1 means not found.
            if (protocolName == null) return -1;
            if (protocolName == "") return -1;

            // Names are not checked for uniqueness on add, so with duplicates the first one added
            // wins.
            foreach (Protocol protocol in protocolList)
            {
                // Comparison is ordinal and case-sensitive.
                if (protocol.Name == protocolName) return protocol.Index;
            }
            return -1;
        }
        /// <summary>
        /// Gets the index position belonging to a protocol display name
        /// </summary>
        public int GetIndexFromDisplayName(String displayName)
        {
            if (displayName == null) return -1;
            if (displayName == "") return -1;

            foreach (Protocol protocol in protocolList)
            {
                if (protocol.DisplayName == displayName) return protocol.Index;
            }
            return -1;
        }

        /// <summary>
        /// Gets the protocol name contained at the specified index position
        /// </summary>
        public String GetProtocolName(int index)
        {
            // Out-of-range indices, including -1 from a failed lookup, give an empty string rather
            // than throwing.
            if (index >= 0 && index < protocolList.Count)
            {
                return ((Protocol)protocolList[index]).Name;
            }
            return "";
        }
        /// <summary>
        /// Gets the protocol name belonging to the specified display name
        /// </summary>
        public String GetProtocolName(String displayName)
        {
            // An empty string is the not-found result, so an entry whose name is empty cannot be
            // told apart from a miss.
            if (displayName == null) return "";
            if (displayName == "") return "";

            foreach (Protocol protocol in protocolList)
            {
                if (protocol.DisplayName == displayName) return protocol.Name;
            }
            return "";
        }

        /// <summary>
        /// Gets the protocol display name contained at the specified index position
        /// </summary>
        public String GetDisplayName(int index)
        {
            if (index >= 0 && index < protocolList.Count)
            {
                return ((Protocol)protocolList[index]).DisplayName;
            }
            return "";
        }
        /// <summary>
        /// Gets the protocol display name belonging to the specified protocol name
        /// </summary>
        public String GetDisplayName(String protocolName)
        {
            if (protocolName == null) return "";
            if (protocolName == "") return "";

            foreach (Protocol protocol in protocolList)
            {
                if (protocol.Name == protocolName) return protocol.DisplayName;
            }
            return "";
        }
    }
}
