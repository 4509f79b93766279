using System;
using System.Collections;
using System.IO;
using DalleZo.Utility.Serialization;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>DalleZo.Utility.Serialization's hierarchical XML formatter, which saves the publisher's tab and chart settings.</summary>
    public class HierarchicalXmlTests
    {
        [Serializable]
        public class Holder
        {
            [SerializeAsIList] public ArrayList Items;
            [SerializeAsIDictionary] public Hashtable Map;
            public int Count = 2;
        }

        [Fact]
        public void UnsetListAndDictionaryFieldsWriteAndReadBack()
        {
            var stream = new MemoryStream();
            new HierarchicalXmlFormatter().Serialize(stream, new Holder());

            stream.Position = 0;
            var back = (Holder)new HierarchicalXmlFormatter().Deserialize(stream);
            Assert.Null(back.Items);
            Assert.Null(back.Map);
            Assert.Equal(2, back.Count);
        }
    }
}
