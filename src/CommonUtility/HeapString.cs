/*
 * Keeps a string outside the managed heap by encoding it with myEncoding (ASCII unless set) and
 * handing the bytes to a HeapByteArray; reading Content decodes them again. Stored bytes are not
 * re-encoded when Encoding changes, so the encoding in force when reading must be the one used
 * when writing. Only Content is serialized, so a deserialized instance decodes with ASCII.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace CommonUtility
{
    [Serializable]
    public class HeapString : IDisposable, ISerializable
    {
        public HeapString()
        {
            
        }

        public HeapString(Encoding encoding)
        {
            Encoding = encoding;
        }

        public HeapString(string s)
        {
            Content = s;
        }

        public HeapString(string s, Encoding encoding)
        {
            // Encoding is set first because the Content setter encodes with whatever myEncoding
            // holds at that moment.
            Encoding = encoding;
            Content = s;
        }        

        #region Serialization        
        public HeapString(SerializationInfo info, StreamingContext context)
        {
            Content = info.GetString("Content");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Param.NotNull(info, context);

            info.AddValue("Content", Content);
        }
        #endregion

        public void Dispose()
        {
            myByteArray.Dispose();
        }

        public string Content
        {
            get
            {
                byte[] b = myByteArray.Content;
                if (b != null)
                {
                    return myEncoding.GetString(b);
                }
                return null;
            }
            [ParametersChecked]
            set
            {
                byte[] b = (value == null) ? null : myEncoding.GetBytes(value);
                myByteArray.Content = b;
            }
        }

        public int LengthInBytes
        { 
            get 
            {
                // Counts encoded bytes, not characters; with a multi-byte encoding the two differ.
                return myByteArray.Length;
            } 
        }

        public bool IsNull
        {
            get
            {
                return myByteArray.IsNull;
            }
        }

        public Encoding Encoding
        {
            get
            {
                return myEncoding;
            }

            set
            {
                Param.NotNull(value);
                myEncoding = value;
            }
        }

        Encoding myEncoding = Encoding.ASCII;

        HeapByteArray myByteArray = new HeapByteArray();
    }
}
