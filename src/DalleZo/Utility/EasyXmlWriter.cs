/*
 * Builds an XML document in memory by adding elements and attributes at a cursor, then returns the
 * markup through the Xml property. The cursor is a stack of open elements: BeginWriteNode creates
 * a child of the current node and pushes it, EndWriteNode pops it, and AddNode, SetAttribute and
 * SetValue act on whatever is on top. With an empty stack the current node is the document, so the
 * first element opened becomes the root. The RW members are the writing side of the interface
 * EasyXmlReader implements for reading, so one ReadOrWrite routine can serve both directions.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;
using System.Globalization;
using CommonUtility;

namespace DalleZo.Utility
{
    /// <summary>
    /// XML 写入器
    /// </summary>
    /// <remarks>
    /// 本类用来快速地生成一个Xml文本
    /// 用法举例：
    ///     EasyXmlWriter writer = new EasyXmlWriter( "abc" );
    ///     writer.AddNode( "defgh", 100 );
    ///     string xml = writer.Xml;
    /// 如使用 EasyXmlWriter( true ) 构造，将包含如下XmlDeclaration：
    ///     <?xml version="1.0" encoding="utf-8" ?>
    /// 例子将生成
    ///     <abc>
    ///         <defgh>100</defgh>
    ///     </abc>
    /// </remarks>
    public class EasyXmlWriter : IEasyXmlSymetricRW
    {
        #region 构造函数

        /// <summary>
        /// 构造一个不带定义的 EasyXmlWriter
        /// </summary>
        public EasyXmlWriter() : this( false )
        {
        }

        /// <summary>
        /// 构造一个带根节点的 EasyXmlWriter
        /// </summary>
        /// <param name="rootName">根节点名</param>
        public EasyXmlWriter( string rootName ) : this()
        {
            Param.NotEmpty( rootName );
            // The constructor chain runs through this() and this(false), so a writer made with a
            // root name never has a declaration. The root stays open on the stack, so later
            // AddNode calls land inside it.
            BeginWriteNode( rootName );
        }

        #endregion 构造函数

        #region 成员变量

        /// <summary>
        /// 封装的 XmlDocument
        /// </summary>
        XmlDocument myDoc = new XmlDocument();

        /// <summary>
        /// Xml声明
        /// </summary>
        System.Xml.XmlDeclaration myXmlDeclaration;

        /// <summary>
        /// Holds the open elements from the root down. The top is where children, attributes and
        /// values go.
        /// </summary>
        Stack myStack = new Stack();

        #endregion 成员变量

        #region 构造函数

        /// <summary>
        /// 构造一个可自定义Declaration的 EasyXmlWriter
        /// </summary>
        /// <param name="useXmlDeclaration">是否使用Xml声明</param>
        public EasyXmlWriter( bool useXmlDeclaration )
        {
            // The declaration is always created so that Encoding can be read and set, but it is
            // added to the document only when requested. It is added here, before any element
            // exists, so it comes first as XML requires. Without it, setting Encoding changes
            // nothing in Xml.
            myXmlDeclaration = myDoc.CreateXmlDeclaration( "1.0", "UTF-8", null );
            if( useXmlDeclaration )
                myDoc.AppendChild( myXmlDeclaration );
        }

        #endregion 构造函数

        #region 属性

        public string Encoding
        {
            // Reads and writes the declaration object directly, so a change made after nodes are
            // added still shows in Xml, provided the declaration was added to the document.
            get { return myXmlDeclaration.Encoding; }
            [ParametersChecked]
            set { myXmlDeclaration.Encoding = value; }
        }
        #endregion 属性

        #region IEasyXmlWriter 成员

        #region 写入死节点

        /// <summary>
        /// 添加一个节点
        /// </summary>
        /// <param name="nodeName">非空字符串节点名</param>
        /// <param name="value">非null的字符串值</param>
        public void AddNode( string nodeName, string value )
        {
            Param.NotEmpty( nodeName );
            Param.NotNull( value );

            // The element is created by this document, which AppendChild requires. InnerText
            // stores the value as text and escapes markup, so "a<b" is written as a&lt;b.
            XmlElement nd = myDoc.CreateElement( nodeName );
            nd.InnerText = value;
            TopNode.AppendChild( nd );
        }

        /// <summary>
        /// 添加一个节点
        /// </summary>
        /// <param name="nodeName">非空字符串节点名</param>
        /// <param name="intValue">值</param>
        [ParametersChecked]
        public void AddNode( string nodeName, int intValue )
        {
            // The invariant culture keeps the number free of local formatting, so -5 becomes "-5".
            AddNode( nodeName, intValue.ToString( CultureInfo.InvariantCulture ) );
        }

        /// <summary>
        /// 添加一个节点，如果值为null则忽略
        /// </summary>
        /// <param name="nodeName">非空字符串节点名</param>
        /// <param name="value">字符串值</param>
        public void AddNodeIfNotNull( string nodeName, string value )
        {
            Param.NotEmpty( nodeName );
            if( value != null )
                AddNode( nodeName, value );
        }

        public void AddNodeIfNotEmpty( string nodeName, string value )
        {
            Param.NotEmpty( nodeName );
            // Unlike AddNodeIfNotNull, which writes "" as an empty element, this method skips it.
            // The RW string methods rely on that.
            if( value != null && value.Length > 0 )
                AddNode( nodeName, value );
        }

        #endregion 写入死节点

        /// <summary>
        /// 开始写入一个节点
        /// </summary>
        /// <param name="nodeName">节点名字</param>
        public void BeginWriteNode( string nodeName )
        {
            Param.NotEmpty( nodeName );

            // The new element goes under the current top and then becomes the top. With an empty
            // stack it becomes a child of the document, and XmlDocument refuses a second element
            // there, so only one root can be opened.
            XmlElement nd = myDoc.CreateElement( nodeName );
            TopNode.AppendChild( nd );
            myStack.Push( nd );
        }

        /// <summary>
        /// 结束当前节点的写入
        /// </summary>
        public void EndWriteNode()
        {
            // Nothing checks this against the Begin calls. Open elements are already part of the
            // document, so Xml works whether or not the stack is empty.
            myStack.Pop();
        }

        /// <summary>
        /// 一个自动写入节点
        /// </summary>
        private class WriteBlock : IDisposable
        {
            #region 构造函数

            public WriteBlock( EasyXmlWriter writer, string nodeName )
            {
                myWriter = writer;
                myWriter.BeginWriteNode( nodeName );
            }

            #endregion 构造函数

            #region IDisposable 成员

            public void Dispose()
            {
                // The constructor opened the element, and this closes it. Clearing myWriter makes
                // a repeated Dispose pop nothing more.
                if( myWriter != null )
                {
                    myWriter.EndWriteNode();
                    myWriter = null;
                }
            }

            #endregion IDisposable 成员

            #region 属性

            public EasyXmlWriter Writer
            {
                get
                {
                    return myWriter;
                }
            }
            #endregion

            #region 成员变量

            private EasyXmlWriter myWriter;

            #endregion 成员变量
        }

        /// <summary>
        /// 自动写入一个节点
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <returns>自动释放接口指针，在代码块结束时删除此指针</returns>
        /// <example>
        /// using( IDisposable skoped = xmlWriter.AutoWriteNode( "SubNode" ) )
        /// {
        ///     // do something to write content into node "SubNode".
        /// }
        /// 
        /// 使用using语句的好处时，不必为异常情况下的代码清理操心，否则代码就会像这样：
        /// IDisposable skoped;
        /// try
        /// {
        ///     skoped = xmlWriter.AutoWriteNode( "SubNode" );
        ///     // do something ...
        /// } 
        /// finally
        /// {
        ///     if ( skoped != null ) skoped.Dispose();
        /// }
        /// </example>
        public IDisposable AutoWriteNode( string nodeName )
        {
            Param.NotEmpty( nodeName );

            return new WriteBlock( this, nodeName );
        }


        /// <summary>
        /// 设置节点属性值
        /// </summary>
        /// <param name="attrName">非空属性名</param>
        /// <param name="attrValue">非null属性值</param>
        public void SetAttribute( string attrName, string attrValue )
        {
            Param.NotEmpty( attrName );
            Param.NotNull( attrValue );

            // Setting an existing attribute replaces its value. TopElement is null at document
            // level, so an element must be open first.
            TopElement.SetAttribute( attrName, attrValue );
        }

        /// <summary>
        /// 设置节点属性值
        /// </summary>
        /// <param name="attrName">非空属性名</param>
        /// <param name="attrIntValue">属性值</param>
        public void SetAttribute( string attrName, int attrIntValue )
        {
            Param.NotEmpty( attrName );

            TopElement.SetAttribute( attrName, attrIntValue.ToString( CultureInfo.InvariantCulture ) );
        }

        /// <summary>
        /// 设置节点属性值
        /// </summary>
        /// <param name="attrName">非空属性名</param>
        /// <param name="attrValue">属性值，如果为null则忽略</param>
        public void SetAttributeIfNotNull( string attrName, string attrValue )
        {
            Param.NotEmpty( attrName );

            if( attrValue != null )
                TopElement.SetAttribute( attrName, attrValue );
        }

        public void SetAttributeIfNotEmpty( string attrName, string attrValue )
        {
            Param.NotEmpty( attrName );

            if( attrValue != null && attrValue.Length > 0 )
                TopElement.SetAttribute( attrName, attrValue );
        }

        /// <summary>
        /// 设置当前节点的值
        /// </summary>
        /// <param name="value">非null值</param>
        public void SetValue( string value )
        {
            Param.NotNull( value );
            // Setting InnerText replaces every child of the current element with a single text
            // node, so calling this after AddNode drops the nodes added so far.
            TopElement.InnerText = value;
        }

        /// <summary>
        /// 设置当前节点的值
        /// </summary>
        /// <param name="intValue">值</param>
        public void SetValue( int intValue )
        {
            SetValue( intValue.ToString( CultureInfo.InvariantCulture ) );
        }

        #region 方便函数

        /// <summary>
        /// 简便的写一个节点
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <param name="target">写入这个节点的数据</param>
        public void EasyWriteNode( string nodeName, IEasyXmlTarget target )
        {
            Param.NotNull( nodeName, target );

            BeginWriteNode( nodeName );
            // The pop runs only when target.Write returns normally. An exception leaves this
            // element open on the stack.
            target.Write( this );
            EndWriteNode();
        }

        /// <summary>
        /// 简便的写一个节点
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <param name="target">写入这个节点的数据</param>
        public void EasyWriteNode( string nodeName, IEasyXmlSymetricTarget target )
        {
            Param.NotNull( nodeName, target );

            BeginWriteNode( nodeName );
            target.ReadOrWrite( this );
            EndWriteNode();
        }

        #endregion 方便函数

        #region 写完以后文档内容

        /// <summary>
        /// 写完后所有文档内容
        /// </summary>
        public string Xml
        {
            // Returns the OuterXml of the whole document, including the declaration if it was
            // added, whether or not elements are still open. No indentation is added.
            get { return myDoc.OuterXml; }
        }

        #endregion 写完以后文档内容

        #region 私有过程

        /// <summary>
        /// 当前节点，可进一步通过XmlNode.AppendChild添加子节点
        /// </summary>
        private XmlNode TopNode
        {
            get
            {
                // An empty stack maps to the document, so the first BeginWriteNode creates the
                // root element.
                if( myStack.Count == 0 )
                    return myDoc;

                return myStack.Peek() as XmlNode;
            }
        }

        /// <summary>
        /// 当前节点，可通过SetAttribute设置属性和InnerText设置值
        /// </summary>
        private XmlElement TopElement
        {
            get { return TopNode as XmlElement; }
        }

        #endregion 私有过程

        #endregion IEasyXmlWriter 成员

        #region IEasyXmlSymetricRW 成员

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="nodeValue">数据</param>
        public void RWValue( ref string nodeValue )
        {
            Param.NotNull( nodeValue );
            // Param.NotNull checks the string before SetValue replaces the current element's
            // content with it.
            SetValue( nodeValue );
        }

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="nodeIntValue">数据</param>
        [ParametersChecked]
        public void RWValue( ref int nodeIntValue )
        {
            SetValue( nodeIntValue );
        }

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="nodeValue">数据</param>
        public void RWNode( string nodeName, ref string nodeValue )
        {
            Param.NotEmpty( nodeName );
            // Null or empty strings write no node at all, so the reader's RWNode gets null back
            // for both.
            AddNodeIfNotEmpty( nodeName, nodeValue );
        }

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="nodeIntValue">数据</param>
        public void RWNode( string nodeName, ref int nodeIntValue )
        {
            Param.NotEmpty( nodeName );
            // Integers are always written, including 0. On reading, a missing node also gives 0,
            // so both paths agree.
            AddNode( nodeName, nodeIntValue );
        }

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="target">实现了IEasyXmlTarget接口的对象</param>
        public void RWNode( string nodeName, IEasyXmlTarget target )
        {
            Param.NotEmpty( nodeName );
            Param.NotNull( target );
            EasyWriteNode( nodeName, target );
        }


        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="target">实现了对称读写XML流的IEasyXmlSymetricTarget接口的对象</param>
        /// <remarks>
        /// 本接口会向Xml流加入一个节点
        /// </remarks >
        public void RWNode( string nodeName, IEasyXmlSymetricTarget target )
        {
            Param.NotEmpty( nodeName );
            Param.NotNull( target );
            EasyWriteNode( nodeName, target );
        }

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="attrName">属性名，在XML流中描述数据</param>
        /// <param name="attrValue">数据</param>
        public void RWAttribute( string attrName, ref string attrValue )
        {
            Param.NotEmpty( attrName );
            // Empty values add no attribute, which matches the null that the reader returns for a
            // missing one.
            SetAttributeIfNotEmpty( attrName, attrValue );
        }

        /// <summary>
        /// 写特定数据
        /// </summary>
        /// <param name="attrName">属性名，在XML流中描述数据</param>
        /// <param name="attrIntValue">数据</param>
        public void RWAttribute( string attrName, ref int attrIntValue )
        {
            Param.NotEmpty( attrName );
            SetAttribute( attrName, attrIntValue );
        }

        #endregion IEasyXmlSymetricRW 成员
    }
}
