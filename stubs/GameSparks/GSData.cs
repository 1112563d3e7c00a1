// Stand-in for GameSparks.Core GSData, GSObject, GSRequestData and GSEnumerable<T> (GameSparks SDK): named values kept in a dictionary and read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace GameSparks.Core
{
    public class GSData
    {
        private readonly IDictionary<string, object> data;

        public GSData()
            : this(new Dictionary<string, object>())
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            this.data = data ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> BaseData
        {
            get { return data; }
        }

        public bool ContainsKey(string name)
        {
            return data.ContainsKey(name);
        }

        public string GetString(string name)
        {
            return Get(name) as string;
        }

        public int? GetInt(string name)
        {
            object value = Get(name);
            return value == null ? (int?)null : Convert.ToInt32(value);
        }

        public long? GetNumber(string name)
        {
            object value = Get(name);
            return value == null ? (long?)null : Convert.ToInt64(value);
        }

        public float? GetFloat(string name)
        {
            object value = Get(name);
            return value == null ? (float?)null : Convert.ToSingle(value);
        }

        public bool? GetBoolean(string name)
        {
            object value = Get(name);
            return value == null ? (bool?)null : Convert.ToBoolean(value);
        }

        public GSData GetGSData(string name)
        {
            return ToGSData(Get(name));
        }

        public List<GSData> GetGSDataList(string name)
        {
            IEnumerable list = Get(name) as IEnumerable;
            if (list == null || list is string)
            {
                return null;
            }
            List<GSData> result = new List<GSData>();
            foreach (object item in list)
            {
                result.Add(ToGSData(item));
            }
            return result;
        }

        public List<GSData> GetObjectList(string name)
        {
            return GetGSDataList(name);
        }

        public List<string> GetStringList(string name)
        {
            IEnumerable list = Get(name) as IEnumerable;
            if (list == null || list is string)
            {
                return null;
            }
            List<string> result = new List<string>();
            foreach (object item in list)
            {
                result.Add(item as string);
            }
            return result;
        }

        public string JSON
        {
            get { return JsonSerializer.Serialize(Plain(this)); }
        }

        public override string ToString()
        {
            return JSON;
        }

        private object Get(string name)
        {
            object value;
            return data.TryGetValue(name, out value) ? value : null;
        }

        private static GSData ToGSData(object value)
        {
            if (value is GSData)
            {
                return (GSData)value;
            }
            IDictionary<string, object> dictionary = value as IDictionary<string, object>;
            return dictionary == null ? null : new GSData(dictionary);
        }

        // Nested GSData, dictionaries and lists as plain values, for the JSON text.
        private static object Plain(object value)
        {
            if (value is GSData)
            {
                value = ((GSData)value).data;
            }
            if (value is IDictionary)
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    result[entry.Key.ToString()] = Plain(entry.Value);
                }
                return result;
            }
            if (value is IEnumerable && !(value is string))
            {
                List<object> result = new List<object>();
                foreach (object item in (IEnumerable)value)
                {
                    result.Add(Plain(item));
                }
                return result;
            }
            return value;
        }
    }

    public class GSObject : GSData
    {
        public GSObject()
        {
        }

        public GSObject(IDictionary<string, object> data)
            : base(data)
        {
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData AddString(string name, string value)
        {
            BaseData[name] = value;
            return this;
        }

        public GSRequestData AddNumber(string name, long value)
        {
            BaseData[name] = value;
            return this;
        }

        public GSRequestData AddNumber(string name, double value)
        {
            BaseData[name] = value;
            return this;
        }

        public GSRequestData AddBoolean(string name, bool value)
        {
            BaseData[name] = value;
            return this;
        }

        public GSRequestData AddObject(string name, GSData value)
        {
            BaseData[name] = value;
            return this;
        }

        public GSRequestData AddStringList(string name, IList<string> value)
        {
            BaseData[name] = value;
            return this;
        }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        private readonly IList<GSData> data;
        private readonly Func<GSData, T> creator;

        public GSEnumerable(IList<GSData> data, Func<GSData, T> creator)
        {
            this.data = data ?? new List<GSData>();
            this.creator = creator;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (GSData item in data)
            {
                yield return creator(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
