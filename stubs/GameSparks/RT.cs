// Stand-in for GameSparks.RT (GameSparksRT.DeliveryIntent, RTData, RTPacket; GameSparks real-time SDK): packet data kept by index.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSparks.RT
{
    public static class GameSparksRT
    {
        public enum DeliveryIntent
        {
            RELIABLE,
            UNRELIABLE,
            UNRELIABLE_SEQUENCED
        }
    }

    // Ints and longs are kept as long, floats as float: GetInt/GetLong read the first, GetFloat the second, as the SDK does.
    public class RTData : IDisposable
    {
        private readonly Dictionary<uint, object> values = new Dictionary<uint, object>();

        /// <summary>
        /// Each call makes a new object here, while the SDK takes RTData from a pool and Dispose
        /// gives it back, so Dispose has nothing to do in this stub.
        /// </summary>
        public static RTData Get()
        {
            return new RTData();
        }

        public void Dispose()
        {
        }

        public RTData SetInt(uint index, int value)
        {
            values[index] = (long)value;
            return this;
        }

        public RTData SetLong(uint index, long value)
        {
            values[index] = value;
            return this;
        }

        public RTData SetFloat(uint index, float value)
        {
            values[index] = value;
            return this;
        }

        public RTData SetString(uint index, string value)
        {
            values[index] = value;
            return this;
        }

        public RTData SetVector3(uint index, Vector3 value)
        {
            values[index] = value;
            return this;
        }

        public RTData SetVector4(uint index, Vector4 value)
        {
            values[index] = value;
            return this;
        }

        public int? GetInt(uint index)
        {
            long? value = GetLong(index);
            return value == null ? (int?)null : (int)value.Value;
        }

        public long? GetLong(uint index)
        {
            object value;
            return values.TryGetValue(index, out value) && value is long ? (long)value : (long?)null;
        }

        public float? GetFloat(uint index)
        {
            object value;
            return values.TryGetValue(index, out value) && value is float ? (float)value : (float?)null;
        }

        public string GetString(uint index)
        {
            object value;
            return values.TryGetValue(index, out value) ? value as string : null;
        }

        public Vector3? GetVector3(uint index)
        {
            object value;
            return values.TryGetValue(index, out value) && value is Vector3 ? (Vector3)value : (Vector3?)null;
        }

        public Vector4? GetVector4(uint index)
        {
            object value;
            return values.TryGetValue(index, out value) && value is Vector4 ? (Vector4)value : (Vector4?)null;
        }
    }

    public class RTPacket
    {
        internal RTPacket(int opCode, RTData data)
        {
            OpCode = opCode;
            Data = data;
        }

        public int OpCode { get; private set; }

        public RTData Data { get; private set; }
    }
}
