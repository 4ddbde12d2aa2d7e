using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// This class extends the <see cref="ResultEntity"/> and stores binary content. Use it when exchanging binary objects.
    /// </summary>
    [DataContract(Namespace = "http://www.entities.example/entity")]
    public class BinaryResultEntity : ResultEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryResultEntity"/> class, by serializing the specified stream into the content of
        /// the bytes.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public BinaryResultEntity(System.IO.MemoryStream stream)
            : base(new MessageList())
        {
            // We use the object's bytes.
            this.Bytes = stream.ToArray();

            // We flush the stream.
            stream.Flush();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryResultEntity"/> class, by serializing the specified bytes into the content of
        /// the bytes.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public BinaryResultEntity(System.IO.Stream stream) : base(new MessageList())
        {
            // from stream to bytes.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            // The stream must support Seek and Length. It is read from position 0 whatever its
            // current position.
            byte[] array = new byte[stream.Length];
            int offset = 0, read;
            while (offset < array.Length && (read = stream.Read(array, offset, array.Length - offset)) > 0)
                offset += read;
            stream.Flush();
            // This constructor closes and disposes the caller's stream, so the stream cannot be
            // used after construction.
            stream.Close();
            stream.Dispose();

            Bytes = array;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryResultEntity"/> class, by serializing the specified file name into the content of
        /// the bytes.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public BinaryResultEntity(string fileName) : base(new MessageList())
        {
            Bytes = SerializeHelper.SerializeBinary(fileName);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryResultEntity"/> class.
        /// </summary>
        public BinaryResultEntity() : base(new MessageList()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryResultEntity"/> class with the given list of messages. 
        /// </summary>
        /// <param name="list">The message list.</param>
        public BinaryResultEntity(MessageList list) : base(list) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryResultEntity"/> class with the given data bag. 
        /// </summary>
        /// <param name="dataBag">The data bag.</param>
        public BinaryResultEntity(DataBag dataBag) : base(dataBag) { }

        /// <summary>
        /// Gets or sets the bytes.
        /// </summary>
        /// <value>The bytes.</value>
        [DataMember]
        public byte[] Bytes { get; set; }

        /// <summary>
        /// Deserialize the bytes content into the original object.
        /// </summary>
        /// <returns></returns>
        public object BytesToObject()
        {
            return SerializeHelper.DeserializeObject(this.Bytes);
        }

        public T BytesToObject<T>() where T : class
        {
            // Throws InvalidCastException when the deserialized object is not a T.
            return (T)BytesToObject();
        }

        /// <summary>
        /// Deserialize the bytes into a file.
        /// </summary>
        /// <param name="fileName"></param>
        public void BytesToFile(string fileName)
        {
            // With no bytes, nothing is written and any existing file is left as it was.
            if (this.Bytes != null)
            {
                SerializeHelper.BinaryToFile(this.Bytes, fileName);
            }
        }
    }


    /// <summary>
    /// This class stores information about the result of an operation and possibly data objects. 
    /// It is used to exchange information between layers of the software and to collect the text messages and data resulting from the operations. 
    /// It has two different properties: Messages form storing information about the results such as OK or Error and Details for storing interface controls’ focus 
    /// (where the user failed to input the correct data), and Data for storing business data.
    /// </summary>
    [DataContract(Namespace = "http://www.entities.example/entity")]
    [KnownType(typeof(TempTable))]
    [KnownType(typeof(TempTable1N))]
    [KnownType(typeof(DataTable))]
    [KnownType(typeof(LazyPagedData))]
    [KnownType(typeof(LazyPagedData1N))]
    [KnownType(typeof(LazyTempTable))]
    [KnownType(typeof(LazyTempTable1N))]
    public class ResultEntity
    {
        /// <summary>
        /// The DataContractSerializer does not run constructors. After deserialization these fields
        /// hold whatever the payload carried and may be null.
        /// </summary>
        [DataMember]
        private MessageList mMessageList;
        
        [DataMember]
        private DataBag mDataBag;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultEntity"/> class.
        /// </summary>
        /// <param name="msgList">The message list.</param>
        public ResultEntity(MessageList msgList)
        {
            // The list is kept as given, not copied. A null list makes HasMessages throw.
            mMessageList = msgList;
            // Every result starts with an empty bag, so Data is not null after the message-list
            // constructor.
            mDataBag = new DataBag();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ResultEntity"/> class with the given data bag. 
        /// </summary>
        /// <param name="dataBag">The data bag.</param>
        public ResultEntity(DataBag dataBag)
            : this(new MessageList())
        {
            // Replaces the empty bag made by the chained constructor. A null bag leaves Data null,
            // and HasData then throws.
            mDataBag = dataBag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultEntity"/> class. 
        /// </summary>
        public ResultEntity()
            : this(new MessageList())
        {
        }

        /// <summary>
        /// Gets the message list.
        /// </summary>
        /// <value>The message list.</value>
        public MessageList MessageList
        {
            get { return mMessageList; }
        }

        /// <summary>
        /// Gets the data bag.
        /// </summary>
        /// <value>The data bag.</value>
        public DataBag Data
        {
            get
            {
                return mDataBag;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has messages.
        /// </summary>
        /// <value><c>true</c> if this instance has messages; otherwise, <c>false</c>.</value>
        public bool HasMessages
        {
            get { return mMessageList.IsEmpty == false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has data.
        /// </summary>
        /// <value><c>true</c> if this instance has data; otherwise, <c>false</c>.</value>
        public bool HasData
        {
            get
            {
                return mDataBag.IsEmpty == false;
            }
        }
    }
}
