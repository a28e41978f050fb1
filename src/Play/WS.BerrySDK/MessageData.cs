/*
 * Builds and reads binary messages on a growable byte buffer. Byte 0 holds an operation code, byte
 * 1 a BerryOperation kind, and the payload starts at index 2. A single cursor serves both writing
 * and reading, so a message is filled with Add calls or read from the start with Get calls, and
 * InitCursor rewinds to 2. Numbers are written big-endian, and strings and lists carry a two-byte
 * length. AddBean, AddObject, Packet2Bean and Pakcet2Object walk public fields by reflection, so
 * objects are written and read back in the same field order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using BerryServer;
    public class MessageData
    {
        /// <summary>
        /// Only the byte-array constructor sets size to the array length; ToDataBytes uses this to
        /// tell a received message from one built locally.
        /// </summary>
        int size = 0;
        protected byte[] data = new byte[1024];
        /// <summary>
        /// Cursor for the next write or read; it starts after the two header bytes.
        /// </summary>
        int index = 2;

        /// <summary>
        ///  设置消息块数据
        /// </summary>
        private void Init()
        {
            // A new message starts with BerryOperation.None as its kind; byte 0 stays 0 until
            // SetOperationCode.
            this.data[1] = BerryOperation.None;
        }
        public MessageData()
        {
            this.Init();
        }

        /// <summary>
        /// Adopts the array reference and leaves the cursor at 2, ready to read the payload.
        /// </summary>
        public MessageData(byte[] data)
        {
            this.data = data;
            size = data.Length;
        }

        /// <summary>
        /// 异步结果消息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MessageData CreateMessage(byte[] data)
        {
            return new MessageData(data);
        }



        /// <summary>
        /// 根据自身消息体生成新的消息体
        /// </summary>
        /// <returns></returns>
        public MessageData ToInit()
        {
            // Copies the written bytes into a new message whose cursor is back at 2, so what was
            // built can be read from the start.
            return new MessageData(ToDataBytes());
        }

        public void InitCursor()
        {
            index = 2;
        }

        /// <summary>
        /// 消息校对
        /// </summary>
        /// <returns></returns>
        public bool IsCheckMessage()
        {
            if (data[1] == BerryOperation.CheckMessage)
                return true;
            return false;
        }
        /// <summary>
        /// 是否是确定回复的包
        /// </summary>
        /// <returns></returns>
        public bool IsEnsureMessage()
        {
            return data[1] == BerryOperation.SecureMessage;
        }
        void AddByte(byte b)
        {
            // Capacity doubles when full: a 1024-byte buffer grows to 2048 on the write at index
            // 1024.
            if (index >= data.Length) Array.Resize(ref data, data.Length * 2);
            data[index] = b;
            index++;
        }
        /**
         * 把bytes 添加到data
         * @param b
         */
        void AddBytes(byte[] b)
        {
            for (int i = 0; i < b.Length; i++)
            {
                AddByte(b[i]);
            }
        }
        byte[] GetBytes(int len)
        {
            EnsureReadable(len);
            byte[] bytes = new byte[len];
            for (int i = 0; i < len; i++)
            {
                bytes[i] = GetByte();
            }
            return bytes;
        }
        public byte GetByte()
        {
            EnsureReadable(1);
            byte b = data[index];
            index++;
            return b;
        }
        private void EnsureReadable(int len)
        {
            // Rejects negative lengths and any read that would pass the array end, so a bad length
            // prefix throws IndexOutOfRangeException instead of returning partial data.
            if (len < 0 || index < 0 || index > data.Length || len > data.Length - index)
            {
                throw new IndexOutOfRangeException("Message data length " + len + " at " + index + " exceeds " + data.Length);
            }
        }
        public void SetOperationCode(byte code)
        {
            data[0] = code;
        }
        public byte GetOperationCode()
        {
            return data[0];
        }
        public byte GetBerryOpreation()
        {
            return data[1];
        }
        /// <summary>
        /// 添加整型数据
        /// </summary>
        /// <param name="value"></param>
        public void AddInt(int value)
        {
            // For 258 this writes 00 00 01 02.
            byte[] b = Int2Bytes(value, 4);
            AddBytes(b);
        }
        /// <summary>
        /// 获取整型数据
        /// </summary>
        /// <returns></returns>
        public int GetInt()
        {
            byte[] b = GetBytes(4);
            int value = Bytes2Int(b, 0, 4);
            return value;
        }

        /// <summary>
        /// 添加short类型数据
        /// </summary>
        /// <param name="value"></param>
        public void AddShort(short value)
        {
            byte[] b = Int2Bytes(value, 2);
            AddBytes(b);
        }
        /// <summary>
        /// 获取short类型数据
        /// </summary>
        /// <returns></returns>
        public short GetShort()
        {
            byte[] b = GetBytes(2);
            // The cast restores the sign: bytes FF FE give 65534, which becomes -2 as a short.
            return (short)Bytes2Int(b, 0, b.Length);
        }

        /// <summary>
        /// 添加字符串类型数据
        /// </summary>
        /// <param name="value"></param>
        public void AddString(string value)
        {
            // A null string is written as an empty one, that is, just a zero length prefix.
            byte[] strBytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            // The prefix is a short, so the byte length is capped at 32767 and longer UTF-8 data
            // is cut to that many bytes; a cut can split a multi-byte character.
            short strLen = (short)clamp(strBytes.Length, 0, Int16.MaxValue);
            Array.Resize(ref strBytes, strLen);
            this.AddShort(strLen);
            this.AddBytes(strBytes);
        }
        /// <summary>
        ///
        /// 获取字符串类型数据
        /// </summary>
        /// <returns></returns>
        public string GetString()
        {
            // A negative prefix makes GetBytes throw, since EnsureReadable rejects lengths below
            // zero.
            int strLen = GetShort();
            Console.WriteLine("字符串的长度：" + strLen);
            byte[] strBytes = GetBytes(strLen);
            string str = Encoding.UTF8.GetString(strBytes);
            return str;
        }

        /// <summary>
        /// 添加Float类型数据
        /// </summary>
        /// <param name="value"></param>
        public void AddFloat(float value)
        {
            byte[] b = Float2Bytes(value);
            AddBytes(b);
        }
        /// <summary>
        /// 获取float类型数据
        /// </summary>
        /// <returns></returns>
        public float GetFloat()
        {
            byte[] b = GetBytes(4);
            // Turns the four big-endian bytes written by AddFloat back into the float's raw bits.
            float value = Bytes2Float(b, 0);
            return value;
        }

        /// <summary>
        /// 添加bool类型数据
        /// </summary>
        /// <param name="value"></param>
        public void addBoolean(bool value)
        {
            byte bt = Boolean2Byte(value);
            AddByte(bt);
        }
        /// <summary>
        /// 获取bool类型数据
        /// </summary>
        /// <returns></returns>
        public bool getBoolean()
        {
            byte bt = GetByte();
            // Only byte value 1 reads as true; any other value reads as false.
            return Byte2Boolean(bt);
        }

        /// <summary>
        /// 获取完整包长数据
        /// </summary>
        /// <returns></returns>
        public byte[] ToDataBytes()
        {
            // A message made from received bytes has size equal to the array length and is
            // returned whole. A locally built one returns the bytes up to the cursor, header
            // included, so two header bytes plus one AddInt give 6 bytes.
            if (size == data.Length)
            {
                size = data.Length;
            }
            else
            {
                size = index;
            }
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                bytes[i] = data[i];
            }
            return bytes;
        }

        public void Packet2Bean(object bean)
        {
            // Fields are read in the order GetFields returns them, which must match the order in
            // which AddBean wrote them for the same type.
            FieldInfo[] FieldInfos = bean.GetType().GetFields();
            foreach (FieldInfo field in FieldInfos)
            {
                Type ft = field.FieldType;
                if (ft == typeof(int))
                {
                    field.SetValue(bean, GetInt());
                    continue;
                }

                if (ft == typeof(string))
                {
                    field.SetValue(bean, GetString());
                    continue;
                }

                if (ft == typeof(float))
                {
                    field.SetValue(bean, GetFloat());
                    continue;
                }
                if (ft == typeof(bool))
                {
                    field.SetValue(bean, getBoolean());
                    continue;
                }
                if (ft == typeof(byte))
                {
                    field.SetValue(bean, GetByte());
                    continue;
                }
                // Any other field type is created with Activator.CreateInstance, so it needs a
                // public parameterless constructor, and is then filled recursively; a List field
                // is created empty and filled from its count prefix.
                object fieldObj = Activator.CreateInstance(ft);
                Pakcet2Object(fieldObj);
                field.SetValue(bean, fieldObj);

            }
        }

        public void AddBean(object bean)
        {
            FieldInfo[] FieldInfos = bean.GetType().GetFields();
            foreach (FieldInfo field in FieldInfos)
            {
                object value = field.GetValue(bean);
                Type ft = field.FieldType;
                if (ft == typeof(int))
                {
                    AddInt((int)value);
                    continue;
                }

                if (ft == typeof(string))
                {
                    AddString((string)value);
                    continue;
                }

                if (ft == typeof(float))
                {
                    AddFloat((float)value);
                    continue;
                }
                if (ft == typeof(bool))
                {
                    addBoolean((bool)value);
                    continue;
                }
                if (ft == typeof(byte))
                {
                    AddByte((byte)value);
                    continue;
                }
                // Other field types go through AddObject, which writes lists with a count and
                // other objects field by field.
                AddObject(value);
            }
        }

        public void Pakcet2Object(object obj)
        {
            Type objType = obj.GetType();
            if (TypeofBaseType(objType))
            {
                packetBaseType(ref obj);
                return;
            }

            // Lists are read as a short count followed by that many elements.
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type listElementType = objType.GetGenericArguments()[0];
                short length = GetShort();
                for (int i = 0; i < length; i++)
                {
                    // Strings start as string.Empty because Activator.CreateInstance cannot build
                    // a string; other elements get a fresh default instance.
                    object iObj = string.Empty;
                    if (listElementType != typeof(string))
                    {
                        iObj = Activator.CreateInstance(listElementType);
                    }
                    if (TypeofBaseType(listElementType))
                    {
                        // packetBaseType replaces iObj with the value read, and that value is what
                        // gets added to the list.
                        packetBaseType(ref iObj);
                    }
                    else if (listElementType.IsGenericType && listElementType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Pakcet2Object(iObj);
                    }
                    else if (!objType.IsPrimitive)
                    {
                        // Elements that are neither base types nor lists are read as beans.
                        Packet2Bean(iObj);
                    }
                    ((System.Collections.IList)obj).Add(iObj);
                }
                return;
            }

            if (objType.IsPrimitive)
            {
                packetBaseType(ref obj);
                return;
            }

            Packet2Bean(obj);
        }

        public void AddObject(object obj)
        {
            Type objType = obj.GetType();
            if (TypeofBaseType(objType))
            {
                AddBaseType(obj);
                return;
            }

            if (obj is System.Collections.IList)
            {
                Type listElementType = objType.IsArray ? objType.GetElementType() : objType.GetGenericArguments()[0];
                int count = 0;
                var collection = obj as System.Collections.IEnumerable;
                // The collection is enumerated once to count and once to write, so the count
                // prefix matches the elements that follow.
                foreach (var item in collection) count++;

                // A list of three ints is written as 00 03 followed by three four-byte values.
                AddShort((short)count);
                foreach (var iObj in collection)
                {
                    AddObject(iObj);
                }
                return;
            }

            if (objType.IsPrimitive)
            {
                AddBaseType(obj);
                return;
            }

            AddBean(obj);
        }

        /// <summary>
        /// Writes one of the five base types; a value of any other type writes nothing.
        /// </summary>
        private void AddBaseType(object obj)
        {
            if (obj.GetType() == typeof(string))
            {
                AddString((string)obj);
                return;
            }
            if (obj.GetType() == typeof(int))
            {
                AddInt((int)obj);
                return;
            }
            if (obj.GetType() == typeof(float))
            {
                AddFloat((float)obj);
                return;
            }
            if (obj.GetType() == typeof(bool))
            {
                addBoolean((bool)obj);
                return;
            }
            if (obj.GetType() == typeof(byte))
            {
                AddByte((byte)obj);
                return;
            }

        }

        /// <summary>
        /// The current object's type only chooses the reader; the value read replaces obj through
        /// the ref.
        /// </summary>
        private object packetBaseType(ref object obj)
        {
            if (obj.GetType() == typeof(string))
            {
                obj = GetString();
                return obj;
            }
            if (obj.GetType() == typeof(int))
            {
                obj = GetInt();
                return obj;
            }
            if (obj.GetType() == typeof(float))
            {
                obj = GetFloat();
                return obj;
            }
            if (obj.GetType() == typeof(bool))
            {
                obj = getBoolean();
                return obj;
            }
            if (obj.GetType() == typeof(byte))
            {
                obj = GetByte();
                return obj;
            }
            return obj;
        }

        //以下是静态方法工具类集成
        #region Method


        /// <summary>
        ///  整数转byte[]
        /// </summary>
        /// <param name="value"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static byte[] Int2Bytes(int value, int len)
        {
            byte[] b = new byte[len];
            for (int i = 0; i < len; i++)
            {
                // Big-endian, with the lowest byte last: Int2Bytes(258, 4) gives 00 00 01 02, and
                // with len 2 only the low 16 bits are kept.
                b[len - i - 1] = (byte)((value >> (8 * i)) & 0xff);
            }
            return b;
        }
        /// <summary>
        ///  byte[] 转int
        /// </summary>
        /// <param name="b"></param>
        /// <param name="start"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static int Bytes2Int(byte[] b, int start, int len)
        {
            int sum = 0;
            int end = start + len;
            for (int i = start; i < end; i++)
            {
                int n = ((int)b[i]) & 0xff;
                // Each byte is shifted by its remaining position, so 00 00 01 02 sums to 258, and
                // FF FF FF FF wraps to -1 in an int.
                n <<= (--len) * 8;
                sum += n;
            }
            return sum;
        }
        /// <summary>
        /// boolean转Byte
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static byte Boolean2Byte(bool value)
        {
            return (byte)(value ? 1 : 0);
        }

        /// <summary>
        /// Byte转Bolean
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool Byte2Boolean(byte b)
        {
            return (b == 1 ? true : false);
        }


        /// <summary>
        /// Float转byte[]
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static byte[] Float2Bytes(float x)
        {
            // The float's raw IEEE 754 bits are written as a big-endian int, so 1.0f becomes 3F 80
            // 00 00.
            return (Int2Bytes(floatToRawIntBits(x), 4));
        }

        /// <summary>
        /// byte[]转Float
        /// </summary>
        /// <param name="b"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static float Bytes2Float(byte[] b, int index)
        {
            return intBitsToFloat(Bytes2Int(b, index, 4));
        }

        /// <summary>
        ///bits 转 Float
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static float intBitsToFloat(int v)
        {
            // BitConverter uses the machine byte order in both directions, so the round trip keeps
            // the exact bits.
            byte[] bytes = BitConverter.GetBytes(v);
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// Float 转 bits
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int floatToRawIntBits(float v)
        {
            byte[] bytes = BitConverter.GetBytes(v);
            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// 自定义数值限定方法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int clamp(int value, int min, int max)
        {
            int c = min;
            // Values strictly between min and max pass through, and others snap to the nearer
            // bound, so 40000 with bounds 0 and 32767 gives 32767.
            if (value > min && value < max)
            {
                c = value;
            }
            else if (value >= max)
            {
                c = max;
            }
            else if (value <= min)
            {
                c = min;
            }
            return c;
        }

        public static bool TypeofBaseType(Type type)
        {
            // True only for string, int, bool, float and byte, the types that AddBaseType and
            // packetBaseType handle.
            bool flag = true;
            if (type == typeof(string)) { }
            else if (type == typeof(int)) { }
            else if (type == typeof(bool)) { }
            else if (type == typeof(float)) { }
            else if (type == typeof(byte)) { }
            else { flag = false; };
            return flag;
        }

        #endregion
    }
