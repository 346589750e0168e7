// Stand-in for Unity's FormerlySerializedAsAttribute (UnityEngine.Serialization): a marker naming a
// field's old serialized name.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            m_OldName = oldName;
        }

        private readonly string m_OldName;
    }
}
