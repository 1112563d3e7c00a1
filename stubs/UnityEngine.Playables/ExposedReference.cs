// Stand-in for UnityEngine.ExposedReference<T>, PropertyName and IExposedPropertyTable (Unity engine): a named reference
// resolved through a table (the PlayableDirector keeps the values).
namespace UnityEngine
{
    public struct PropertyName
    {
        private readonly string m_Name;

        public PropertyName(string name)
        {
            m_Name = name ?? string.Empty;
        }

        public static implicit operator PropertyName(string name)
        {
            return new PropertyName(name);
        }

        public static bool operator ==(PropertyName lhs, PropertyName rhs)
        {
            // Names are compared as strings in this stub, unlike Unity's PropertyName, which keeps
            // only an integer id derived from the name and compares those ids.
            return (lhs.m_Name ?? string.Empty) == (rhs.m_Name ?? string.Empty);
        }

        public static bool operator !=(PropertyName lhs, PropertyName rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is PropertyName && this == (PropertyName)other;
        }

        public override int GetHashCode()
        {
            return (m_Name ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return m_Name ?? string.Empty;
        }
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);

        Object GetReferenceValue(PropertyName id, out bool idValid);

        void ClearReferenceValue(PropertyName id);
    }

    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                bool valid;
                Object value = resolver.GetReferenceValue(exposedName, out valid);
                if (valid)
                {
                    return value as T;
                }
            }
            return defaultValue as T;
        }
    }
}
