namespace DORLABEX.CScreen.Data.CScreenAPI {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum calendarDayType {
        
        HOLIDAY,
        
        EXPIRATION,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum companyCategory {
        
        Recipient,
        
        Publisher,
        
        SupportUser,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum counterPartyType {
        
        QB,
        
        ICEIM,
        
        Manual,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum eventType {
        
        ALL,
        
        ORDER,
        
        RFQ,
        
        TRADE,
        
        RFR_RTT,
        
        TRADECONFIRM,
    }
}
