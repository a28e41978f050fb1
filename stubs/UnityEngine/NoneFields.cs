// Stand-in only (not a Unity API): reference fields that a scene or prefab leaves as None. Unity gives such a field null;
// the serialized defaults (Serialization.cs) skip the fields named here instead of making a placeholder for them.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component
    {
        internal HashSet<string> noneFields;

        /// <summary>Host entry: these fields stay null, as in a scene or prefab that leaves them None.</summary>
        public void SetNone(params string[] fields)
        {
            (noneFields = noneFields ?? new HashSet<string>()).UnionWith(fields);
        }
    }
}
