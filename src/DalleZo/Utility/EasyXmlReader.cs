/*
 * Loads an XML document into memory and walks it with a cursor, reading element text and
 * attributes as strings or integers. The cursor is the stack of entered elements. When the stack
 * is empty the current node is the document itself; BeginReadNode pushes a child element, NextNode
 * swaps the top for a later sibling, and EndReadNode pops back to the parent. Every read goes
 * through TopNode or TopElement, so each successful Begin must be paired with one EndReadNode,
 * either directly or through the disposable block from AutoReadNode. The RW members fill ref
 * arguments from the document and form the reading side of the interface that EasyXmlWriter
 * implements for writing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Globalization;
using CommonUtility;

namespace DalleZo.Utility
{
    /// <summary>
    /// XML 读入器
    /// </summary>
    public class EasyXmlReader : IEasyXmlSymetricRW
    {
        #region 静态构造函数

        /// <summary>
        /// 打开一个Xml文档，读取并构造EasyXmlReader
        /// </summary>
        /// <param name="xml">非Empty的Xml文档</param>
        /// <returns>构造好的EasyXmlReader</returns>
        public static EasyXmlReader FromXml( string xml )
        {
            // The constructor is private, so these factories are the only way to get an instance.
            // Each one validates its argument, creates an empty reader and loads the document into
            // it before returning.
            Param.NotEmpty( xml );
            EasyXmlReader r = new EasyXmlReader();
            r.LoadXml( xml );
            return r;
        }

        /// <summary>
        /// 打开一个Xml文件，读取并构造EasyXmlReader
        /// </summary>
        /// <param name="fileName">非Empty的Xml文件名</param>
        /// <returns>构造好的EasyXmlReader</returns>
        public static EasyXmlReader FromFile( string fileName )
        {
            Param.NotEmpty( fileName );
            EasyXmlReader r = new EasyXmlReader();
            r.LoadFile( fileName );
            return r;
        }

        /// <summary>
        /// 打开一个指向Xml的Stream，读取并构造EasyXmlReader
        /// </summary>
        /// <param name="stream">非null的Stream</param>
        /// <returns>构造好的EasyXmlReader</returns>
        public static EasyXmlReader FromStream( Stream stream )
        {
            // XmlDocument.Load reads the stream here, and nothing in this class closes it, so
            // closing the stream stays with the caller.
            Param.NotNull( stream );
            EasyXmlReader r = new EasyXmlReader();
            r.LoadStream( stream );
            return r;
        }

        #endregion 静态构造函数

        #region 成员变量

        /// <summary>
        /// 封装的 XmlDocument
        /// </summary>
        private XmlDocument myDoc = new XmlDocument();

        /// <summary>
        /// Holds the path of entered elements from the root down to the current one. The top is the
        /// cursor, and an empty stack means the cursor is on the document node.
        /// </summary>
        private Stack myStack = new Stack();

        #endregion 成员变量

        #region 构造函数

        /// <summary>
        /// XmlResolver is cleared before any Load call, so the document does not fetch external
        /// resources, such as a DTD or an entity file, that the XML names.
        /// </summary>
        private EasyXmlReader() { myDoc.XmlResolver = null; }

        #endregion 构造函数

        #region 公开过程

        #region 属性


        /// <summary>
        /// XML文档定义
        /// </summary>
        private XmlDeclaration XmlDeclaration
        {
            get
            {
                if( myDoc == null )     // 空文档
                    return null;
                // Only the document's first child can be the declaration. When the XML has no
                // declaration, the first child is usually the root element, and this returns null.
                if( myDoc.FirstChild == null )     // 根节点不存在
                    return null;
                if( !(myDoc.FirstChild is XmlDeclaration ) )    // 根节点不是定义节点
                    return null;
                return myDoc.FirstChild as XmlDeclaration;
            }
        }

        /// <summary>
        /// 读取文件编码
        /// </summary>
        public string Encoding
        {
            get
            {
                // Null here means the loaded XML had no declaration. Otherwise the value is
                // whatever encoding text the declaration carries.
                if( XmlDeclaration == null )
                    return null;
                return XmlDeclaration.Encoding;
            }
        }
        #endregion 属性

        #region 操作和访问

        #region IEasyXmlReader 成员

        #region 节点移动

        /// <summary>
        /// 移动到第一个孩子节点（如果有）
        /// </summary>
        /// <returns>如果存在孩子节点，返回true，否则保持当前节点并返回false</returns>
        /// <remarks>
        ///   针对找到的节点做处理完毕后，记得调用EndReadNode到它的父节点；
        ///   随后建议调用NextNode去下一个节点。
        /// </remarks>
        public bool BeginReadNode()
        {
            // Scans children in document order, skipping comments, text, whitespace and other
            // non-element nodes, and stops at the first element. With an empty stack the scan runs
            // over the document's children, so the first call lands on the root element.
            XmlNode curNode = TopNode.FirstChild;
            while( curNode != null )
            {
                if( curNode is XmlElement )
                    break;
                curNode = curNode.NextSibling;
            }

            // Nothing is pushed on failure, so EndReadNode must be called only after a true
            // result.
            if( curNode == null )
                return false;

            myStack.Push( curNode );

            return true;
        }

        /// <summary>
        /// 移动到第一个孩子节点（如果有）
        /// </summary>
        /// <param name="nodeName">指定的节点名</param>
        /// <returns>如果存在指定名字的孩子节点，返回true，否则保持当前节点并返回false</returns>
        /// <remarks>
        ///   针对找到的节点做处理完毕后，记得调用EndReadNode到它的父节点；
        ///   随后建议调用NextNode去下一个节点。
        /// </remarks>
        public bool BeginReadNode( string nodeName )
        {
            Param.NotEmpty( nodeName );

            // The XmlNode indexer returns the first child element whose name matches exactly and
            // ignores later ones with the same name. At document level it can match only the root
            // element.
            XmlElement ele = TopNode[ nodeName ];
            if( ele == null )
                return false;
            myStack.Push( ele );

            return true;
        }

        /// <summary>
        /// 移动到下一个兄弟节点（如果有）
        /// </summary>
        /// <returns>如果存在下一个兄弟节点，返回true，否则保持当前节点并返回false</returns>
        /// <remarks>
        ///   针对找到的节点做处理完毕后，记得调用EndReadNode到它的父节点；
        ///   随后建议调用NextNode去下一个节点。
        /// </remarks>
        public bool NextNode()
        {
            // NextNode only moves inside an entered element. With an empty stack TopNode is the
            // document, which has no sibling, so this returns false.
            XmlNode curNode = TopNode;
            XmlNode nextSiblingNode = curNode.NextSibling;
            while( nextSiblingNode != null )
            {
                // 注释和正文都不是元素，加以排除
                if( nextSiblingNode is XmlElement )
                    break;
                nextSiblingNode = nextSiblingNode.NextSibling;
            }

            if( nextSiblingNode == null )
                return false;

            // Pop then push keeps the stack depth unchanged, so after any number of NextNode calls
            // one EndReadNode still returns to the same parent.
            myStack.Pop();
            myStack.Push( nextSiblingNode );

            return true;
        }

        /// <summary>
        /// 移动到下一个指定名称的兄弟节点（如果有）
        /// </summary>
        /// <returns>如果存在下一个指定名称的兄弟节点，返回true，否则保持当前节点并返回false</returns>
        /// <remarks>
        ///   针对找到的节点做处理完毕后，记得调用EndReadNode到它的父节点；
        /// 	随后建议调用NextNode去下一个节点。
        /// </remarks>
        public bool NextNode( string nodeName )
        {
            Param.NotEmpty( nodeName );

            XmlNode curNode = TopNode;
            XmlNode nextSiblingNode = curNode.NextSibling;
            // Matching compares the full Name, including any namespace prefix, and steps over
            // elements with other names on the way.
            while( nextSiblingNode != null )
            {
                // 注释和正文都不是元素，加以排除
                if( nextSiblingNode is XmlElement && nextSiblingNode.Name == nodeName )
                    break;
                nextSiblingNode = nextSiblingNode.NextSibling;
            }

            if( nextSiblingNode == null )
                return false;

            myStack.Pop();
            myStack.Push( nextSiblingNode );

            return true;
        }

        /// <summary>
        /// 回到父节点
        /// </summary>
        public void EndReadNode()
        {
            // Pops without checking. Calling it more often than Begin succeeded empties the stack,
            // and Stack.Pop on an empty stack throws InvalidOperationException.
            myStack.Pop();
        }

        #endregion 节点移动

        /// <summary>
        /// 一个自动读取节点的块
        /// </summary>
        private class ReadBlock : IDisposable
        {
            #region 构造函数

            /// <summary>
            /// 一个可以自动Dispose的块 
            /// </summary>
            /// <param name="reader">EasyXmlReader，可为null</param>
            public ReadBlock( EasyXmlReader reader )
            {
                myReader = reader;
                // myIsOk records whether a node was actually entered, so Dispose pops only what
                // this constructor pushed. A null reader or a missing child gives a block whose
                // Dispose does nothing.
                myIsOk = ( myReader == null ) ? false : myReader.BeginReadNode();
            }

            /// <summary>
            /// 一个可以自动Dispose的块 
            /// </summary>
            /// <param name="reader">EasyXmlReader，可为null</param>
            /// <param name="nodeName">节点名称</param>
            public ReadBlock( EasyXmlReader reader, string nodeName )
            {
                myReader = reader;
                myIsOk = ( myReader == null ) ? false : myReader.BeginReadNode( nodeName );
            }

            #endregion 构造函数

            #region IDisposable

            /// <summary>
            /// 结束节点读取，回到父节点
            /// </summary>
            public void Dispose()
            {
                // myReader is cleared after the pop, so a second Dispose call does nothing and the
                // parent is never popped by mistake.
                if( myReader != null && myIsOk )
                {
                    myReader.EndReadNode();
                    myReader = null;
                }
            }

            #endregion IDisposable 成员

            #region 属性


            /// <summary>
            /// [属性] 提供要求的EasyXmlReader
            /// </summary>
            public EasyXmlReader Reader
            {
                get
                {
                    return myReader;
                }
            }

            /// <summary>
            /// [属性] 提供是否有效的标志
            /// </summary>
            public bool IsOK
            {
                get
                {
                    // True only when a reader was given and its Begin call found a node. It is
                    // false again after Dispose, which clears myReader.
                    return myReader != null && myIsOk;
                }
            }
            #endregion

            #region 成员变量

            private bool myIsOk;
            private EasyXmlReader myReader;

            #endregion 成员变量
        }

        /// <summary>
        /// 创建读节点
        /// </summary>
        /// <returns>ReadBlock, 一个可以自动Dispose的块</returns>
        public IDisposable AutoReadNode()
        {
            // The block enters the first child element when it is built. Inside a using statement
            // it returns to the parent at the end of the block even if the body throws, and when
            // no child was found it leaves the cursor alone.
            return new ReadBlock( this );
        }
        /// <summary>
        /// 创建读节点
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <returns>ReadBlock, 一个可以自动Dispose的块, nodeName是树节点名称</returns>
        public IDisposable AutoReadNode( string nodeName )
        {
            Param.NotEmpty( nodeName );
            return new ReadBlock( this, nodeName );
        }

        #region 存在性检查

        /// <summary>
        /// 检查文本内指定的节点是否存在
        /// </summary>
        /// <param name="nodeName">非空节点名称</param>
        /// <returns>存在返回true，不存在则返回false</returns>
        /// <remarks>
        /// 用本函数检查后再读或直接使用ReadNode结果是一样的---确保文档符合要求时
        /// </remarks>
        public bool ContainsNode( string nodeName )
        {
            Param.NotEmpty( nodeName );
            // Uses the same first-match lookup as BeginReadNode(string) but only tests the result,
            // leaving the cursor where it is.
            return TopNode[ nodeName ] != null;
        }

        /// <summary>
        /// 检查当前节点包含的指定属性是否存在
        /// </summary>
        /// <param name="attrName">非空属性名称</param>
        /// <returns>存在返回true，不存在则返回false</returns>
        public bool ContainsAttribute( string attrName )
        {
            Param.NotEmpty( attrName );
            // Requires the cursor to be on an element, because at document level TopElement is
            // null.
            return TopElement.HasAttribute( attrName );
        }

        #endregion 存在性检查

        #region 读取内容

        /// <summary>
        /// 读当前节点
        /// </summary>
        public IEasyXmlSymetricRW Current
        {
            // Returns this reader itself as IEasyXmlSymetricRW; the cursor does not move.
            get { return this; }
        }

        /// <summary>
        /// Enters the named child, hands the reader to the target while positioned there, then
        /// returns to the parent. The pop runs only when target.Read returns normally, unlike the
        /// AutoReadNode block, which pops in Dispose.
        /// </summary>
        public bool EasyReadNode( string nodeName, IEasyXmlTarget target )
        {
            Param.NotNull( nodeName, target );

            if( !BeginReadNode( nodeName ) ) return false;

            target.Read( this );
            EndReadNode();
            return true;
        }

        /// <summary>
        /// Follows the same enter, call, leave sequence for a target with one ReadOrWrite routine
        /// for both directions. Because it receives the reader here, its RW calls fill its fields
        /// from the document.
        /// </summary>
        public bool EasyReadNode( string nodeName, IEasyXmlSymetricTarget target )
        {
            Param.NotNull( nodeName, target );

            if( !BeginReadNode( nodeName ) ) return false;

            target.ReadOrWrite( this );
            EndReadNode();
            return true;
        }


        /// <summary>
        /// 当前节点名称
        /// </summary>
        /// <remarks>
        /// <Foo x="1"/>
        /// 当前节点为Foo时返回"Foo"
        /// </remarks>
        public string Name
        {
            get
            {
                return TopElement.Name;
            }
        }

        /// <summary>
        /// 读当前节点的值
        /// </summary>
        /// <remarks>
        ///     <defgh>100</defgh>
        /// 当读到defgh时，返回100
        /// </remarks>
        public string Value
        {
            get
            {
                // InnerText joins the text of all descendants. For an element with child elements
                // the result is their texts run together, so <a><b>1</b><c>2</c></a> gives "12".
                return TopElement.InnerText;
            }
        }

        /// <summary>
        /// 读当前节点的整数值，无法解析时返回0
        /// </summary>
        public int IntValue
        {
            get
            {
                try
                {
                    // Parses with the invariant culture and default integer styles, so " 42 "
                    // gives 42. The texts "4.2" and "abc", an empty element, and a number beyond
                    // the int range all reach the catch and give 0, so a real 0 cannot be told
                    // apart from a failure.
                    return int.Parse( Value, CultureInfo.InvariantCulture );
                }
                catch
                {
                    return 0;
                }
            }
        }

        #region 读文档信息

        /// <summary>
        /// 读当前节点内容
        /// </summary>
        /// <remarks>
        ///  <defgh> 安徽 </defgh>
        /// OuterXml="<defgh> 安徽 </defgh>"
        /// InnerXml=" 安徽 "
        /// </remarks>
        public string InnerXml
        {
            // InnerXml and OuterXml use TopNode rather than TopElement, so at document level they
            // return the markup of the whole document.
            get { return TopNode.InnerXml; }
        }

        /// <summary>
        /// 读当前节点内容
        /// </summary>
        /// <remarks>
        ///  <defgh> 内蒙古 </defgh>
        /// OuterXml="<defgh> 内蒙古 </defgh>"
        /// InnerXml=" 内蒙古 "
        /// </remarks>
        public string OuterXml
        {
            get { return TopNode.OuterXml; }
        }

        #endregion 读文档信息

        #endregion 读取内容

        #endregion IEasyXmlReader 成员

        #region 非IEasyXmlReader接口拓展

        /// <summary>
        /// 子节点名称
        /// </summary>
        public string[] NodeNames
        {
            get
            {
                // Lists only element children, in document order, and keeps repeated names. At
                // document level the result is just the root's name.
                ArrayList nodenames = new ArrayList();
                foreach( XmlNode node in TopNode.ChildNodes )
                    if( node is XmlElement )
                        nodenames.Add( node.Name );
                return (string[])nodenames.ToArray( typeof( string ) );
            }
        }

        /// <summary>
        /// 读特别节点
        /// </summary>
        /// <param name="nodeName">非Empty的节点名</param>
        /// <returns>节点中的文本(非null)，节点不存在将引发异常</returns>
        public string ReadNode( string nodeName )
        {
            Param.NotEmpty( nodeName );

            // Uses the same first-match lookup as BeginReadNode(string). For a missing node the
            // indexer gives null, and reading InnerText from it then throws.
            return TopNode[ nodeName ].InnerText;
        }

        /// <summary>
        /// 读特别整数节点
        /// </summary>
        /// <param name="nodeName">非Empty的节点名</param>
        /// <returns>节点中的文本(非null)描述的数字，节点不存在或者节点中的文本不是整数描述的字符串，将引发异常</returns>
        [ParametersChecked]
        public int ReadIntNode( string nodeName )
        {
            // Parse errors are not caught here, unlike in SafeReadIntNode, so a missing node or
            // text such as "1.5" throws.
            return int.Parse( ReadNode( nodeName ), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// 读特别节点
        /// </summary>
        /// <param name="nodeName">非Empty的节点名</param>
        /// <param name="defaultValue">当节点缺失时返回这个值</param>
        public string SafeReadNode( string nodeName, string defaultValue )
        {
            Param.NotEmpty( nodeName );

            XmlElement ele = TopNode[ nodeName ];
            // The default is used only for a missing element. An element that exists but is empty
            // returns an empty string, not the default.
            if( ele == null ) return defaultValue;
            return ele.InnerText;
        }

        /// <summary>
        /// 读特别整数节点
        /// </summary>
        /// <param name="nodeName">非Empty的节点名</param>
        /// <param name="defaultIntValue">一个整数作为缺失的默认值</param>
        /// <returns>节点中的文本(非null)描述的数字</returns>
        public int SafeReadIntNode( string nodeName, int defaultIntValue )
        {
            Param.NotEmpty( nodeName );

            // Passing null as the fallback separates a missing node from real text before parsing.
            // With a default of 5, a missing node gives 5, "12" gives 12, and "x" also gives 5.
            string valIntStr = SafeReadNode( nodeName, null );
            if( valIntStr == null ) return defaultIntValue;

            try
            {
                return int.Parse( valIntStr, CultureInfo.InvariantCulture );
            }
            catch
            {
                return defaultIntValue;
            }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        public string[] AttributeNames
        {
            get
            {
                ArrayList attrnames = new ArrayList();
                // Names come back as qualified names, including any prefix. Namespace declarations
                // (xmlns) are attributes too, so they appear in the list.
                foreach( XmlAttribute attr in TopElement.Attributes )
                    attrnames.Add( attr.Name );
                return (string[])attrnames.ToArray( typeof( string ) );
            }
        }

        /// <summary>
        /// 读特别属性
        /// </summary>
        /// <param name="attrName">非Empty的属性名</param>
        /// <returns>属性值(非null)，属性不存在将返回空字符串</returns>
        public string ReadAttribute( string attrName )
        {
            Param.NotEmpty( attrName );

            return TopElement.GetAttribute( attrName );
        }

        /// <summary>
        /// 读特别整数属性
        /// </summary>
        /// <param name="attrName">非Empty的属性名</param>
        /// <returns>属性值(非null)描述的数字，属性不存在或者属性中的不是整数描述的字符串，将引发异常</returns>
        [ParametersChecked]
        public int ReadIntAttribute( string attrName )
        {
            // ReadAttribute returns an empty string for a missing attribute, and int.Parse rejects
            // it, so an absent attribute and bad text both throw.
            return int.Parse( ReadAttribute( attrName ), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// 读特别属性
        /// </summary>
        /// <param name="attrName">非Empty的属性名</param>
        /// <param name="defaultValue">当属性缺失时返回这个值</param>
        public string SafeReadAttribute( string attrName, string defaultValue )
        {
            Param.NotEmpty( attrName );

            // This existence check is needed because GetAttribute returns an empty string both for
            // a missing attribute and for one written as name="". Only the check lets the default
            // stand for the missing case.
            if( !ContainsAttribute( attrName ) )
                return defaultValue;

            return ReadAttribute( attrName );
        }

        /// <summary>
        /// 读特别整数属性
        /// </summary>
        /// <param name="attrName">非Empty的属性名</param>
        /// <param name="defaultIntValue">一个整数作为缺失的默认值</param>
        /// <returns>属性值(非null)描述的数字</returns>
        public int SafeReadIntAttribute( string attrName, int defaultIntValue )
        {
            Param.NotEmpty( attrName );

            // Uses the same null fallback as SafeReadIntNode. With a default of 3, a missing
            // attribute gives 3, x="8" gives 8, and x="" gives 3 because the empty string fails to
            // parse.
            string valIntStr = SafeReadAttribute( attrName, null );
            if( valIntStr == null ) return defaultIntValue;

            try
            {
                return int.Parse( valIntStr, CultureInfo.InvariantCulture );
            }
            catch
            {
                return defaultIntValue;
            }
        }

        #endregion 非IEasyXmlReader接口拓展

        #endregion 操作和访问

        #endregion 公开过程

        #region 私有过程

        /// <summary>
        /// 装载Xml文本
        /// </summary>
        /// <param name="xml">Xml</param>
        private void LoadXml( string xml )
        {
            myDoc.LoadXml( xml );
        }

        /// <summary>
        /// 打开Xml文件
        /// </summary>
        /// <param name="fileName">Xml文件名</param>
        private void LoadFile( string fileName )
        {
            // Load replaces whatever the document already holds. The factories call each loader
            // once on a fresh reader, before any cursor move, so the stack is empty at that point.
            myDoc.Load( fileName );
        }

        /// <summary>
        /// 打开Xml文档
        /// </summary>
        /// <param name="inStream">Xml文档Stream</param>
        private void LoadStream( Stream inStream )
        {
            myDoc.Load( inStream );
        }

        /// <summary>
        /// 访问的节点的XmlElement，比他的基类XmlNode有更多的功能
        /// </summary>
        private XmlElement TopElement
        {
            // Null whenever the top is not an element. Only elements are ever pushed, so this
            // happens only at document level.
            get { return TopNode as XmlElement; }
        }

        /// <summary>
        /// 访问的节点的XmlNode
        /// </summary>
        private XmlNode TopNode
        {
            get
            {
                // An empty stack maps to the document node, which lets the first Begin call find
                // the root element among the document's children.
                if( myStack.Count == 0 )
                    return myDoc;

                return myStack.Peek() as XmlNode;
            }
        }
        #endregion 私有过程

        #region IEasyXmlSymetricRW 成员

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="nodeValue">数据</param>
        [ParametersChecked]
        public void RWValue( ref string nodeValue ) { nodeValue = Value; }

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="nodeIntValue">数据</param>
        [ParametersChecked]
        public void RWValue( ref int nodeIntValue ) { nodeIntValue = IntValue; }

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="nodeValue">数据，没找到时返回null</param>
        public void RWNode( string nodeName, ref string nodeValue )
        {
            Param.NotEmpty( nodeName );
            // The writer's RWNode skips null and empty strings, so a value written there as ""
            // comes back here as null, not as an empty string.
            nodeValue = SafeReadNode( nodeName, null ); // 如果找不到，返回空指针
        }

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="nodeIntValue">数据</param>
        public void RWNode( string nodeName, ref int nodeIntValue )
        {
            Param.NotEmpty( nodeName );
            // Missing and unparsable text both give 0 here. The writer always writes int nodes,
            // including 0, so written values read back unchanged.
            nodeIntValue = SafeReadIntNode( nodeName, 0 );  // 如果找不到，返回0
        }

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="target">实现了IEasyXmlTarget接口的对象</param>
        public void RWNode( string nodeName, IEasyXmlTarget target )
        {
            Param.NotEmpty( nodeName );
            Param.NotNull( target );
            // The bool result of EasyReadNode is dropped, so a missing node leaves the target
            // untouched and gives the caller no signal.
            EasyReadNode( nodeName, target );
        }

        /// <summary>
        /// 读写特定数据
        /// </summary>
        /// <param name="nodeName">节点名，在XML流中描述数据</param>
        /// <param name="target">实现了IEasyXmlSymetricTarget接口的对象</param>
        public void RWNode( string nodeName, IEasyXmlSymetricTarget target )
        {
            Param.NotEmpty( nodeName );
            Param.NotNull( target );
            EasyReadNode( nodeName, target );
        }

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="attrName">属性名，在XML流中描述数据</param>
        /// <param name="attrValue">数据，没找到时返回null</param>
        public void RWAttribute( string attrName, ref string attrValue )
        {
            Param.NotEmpty( attrName );
            // As with nodes, the writer's RWAttribute skips an empty string, so such a value reads
            // back here as null.
            attrValue = SafeReadAttribute( attrName, null ); // 如果找不到，返回空指针
        }

        /// <summary>
        /// 读特定数据
        /// </summary>
        /// <param name="attrName">属性名，在XML流中描述数据</param>
        /// <param name="attrIntValue">数据</param>
        public void RWAttribute( string attrName, ref int attrIntValue )
        {
            Param.NotEmpty( attrName );
            attrIntValue = SafeReadIntAttribute( attrName, 0 );  // 如果找不到，返回0
        }

        #endregion IEasyXmlSymetricRW 成员
    }
}
