/*
 * Holds SOAP-over-HTTP client classes and the XML data types they send and receive, for a device
 * data exchange endpoint and a logging endpoint. Every operation comes in three forms: a blocking
 * method that calls Invoke and casts element zero of the result array, and a Begin/End pair that
 * goes through BeginInvoke and EndInvoke under the same operation name, so it reuses the blocking
 * method's SOAP attributes. Both clients start pointed at a local default address, which callers
 * replace through Url before calling. Value-type members travel with a paired Specified flag that
 * XmlSerializer reads to decide whether the element is written at all. Base message types list
 * their subclasses with XmlInclude, so derived instances can pass through base-typed parameters
 * and arrays.
 */
using System;
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ZALTANO.DriversWorkSpace.Exchange {
    
    
    /// <summary>
    /// Client for the data exchange operations. Each call builds a wrapped, literal SOAP document
    /// whose action and namespaces come from the method's SoapDocumentMethod attribute. It posts
    /// that document to Url. A SOAP fault comes back as a SoapException and a transport failure as
    /// a WebException, both thrown from Invoke or EndInvoke.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_IDataExchange", Namespace="http://tempuri.org/")]
    public class BasicHttpBinding_IDataExchange : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Sets only the default endpoint; timeouts, credentials and proxy keep the base class
        /// defaults.
        /// </summary>
        public BasicHttpBinding_IDataExchange() {
            // The default is a local address; deployments must overwrite Url, or every call goes
            // to this machine.
            this.Url = "http://localhost:4444/DriversWorkSpace/";
        }
        /// <summary>
        /// Registers a workspace with the server, sending its id, a version string and a Settings
        /// object. Because of IsNullable, a null version or settings is written as an xsi:nil
        /// element rather than dropped. A plain string without IsNullable, such as idWorkSpace
        /// here, is left out of the request when null.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/RegisterDevice", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse RegisterDevice(string idWorkSpace, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string softwareVersion, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Settings settings) {
            // Invoke finds this method's SOAP attributes by the name passed here. The name must
            // match the C# method name exactly, and the array must list arguments in the declared
            // parameter order, or the request is built wrong.
            object[] results = this.Invoke("RegisterDevice", new object[] {
                        idWorkSpace,
                        softwareVersion,
                        settings});
            // For SoapHttpClientProtocol, element zero of the results is the return value. A nil
            // response element casts to null, so callers must check for null before reading the
            // response.
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Starts RegisterDevice without blocking. The callback runs when the reply arrives, and
        /// asyncState comes back on the IAsyncResult. Pass that IAsyncResult to EndRegisterDevice
        /// to collect the result.
        /// </summary>
        public System.IAsyncResult BeginRegisterDevice(string idWorkSpace, string softwareVersion, Settings settings, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterDevice", new object[] {
                        idWorkSpace,
                        softwareVersion,
                        settings}, callback, asyncState);
        }
        
        /// <summary>
        /// Call this once with the IAsyncResult returned by BeginRegisterDevice. It blocks until
        /// the call completes and rethrows any fault or transport error raised during it.
        /// </summary>
        public ServerResponse EndRegisterDevice(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Fetches pending server messages for a workspace. The result type wraps an array of
        /// messages and is declared elsewhere under the name shown.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/GetServerMessages", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponseOfArrayOfServerMessageXsVphXW2 GetServerMessages(string idWorkSpace) {
            // Only the workspace id is sent. A null id omits the element, because this parameter
            // has no IsNullable.
            object[] results = this.Invoke("GetServerMessages", new object[] {
                        idWorkSpace});
            return ((ServerResponseOfArrayOfServerMessageXsVphXW2)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of GetServerMessages. It shares that method's name, so it uses the
        /// same SOAP action and namespaces.
        /// </summary>
        public System.IAsyncResult BeginGetServerMessages(string idWorkSpace, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerMessages", new object[] {
                        idWorkSpace}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns what the finished GetServerMessages call produced, or throws what it raised; a
        /// nil response element yields null.
        /// </summary>
        public ServerResponseOfArrayOfServerMessageXsVphXW2 EndGetServerMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponseOfArrayOfServerMessageXsVphXW2)(results[0]));
        }
        
        /// <summary>
        /// Confirms a batch of messages by id. Each string in idMessages is written as an element
        /// named guid in the serialization arrays namespace. The strings are not checked for format
        /// here. A null array is sent as nil, and a null item is invalid because the item attribute
        /// sets IsNullable to false.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/ConfirmServerMessages", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse ConfirmServerMessages(string idWorkSpace, [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("guid", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays", IsNullable=false)] string[] idMessages) {
            // An empty idMessages array serializes as an empty wrapper element, which differs from
            // the nil a null array produces.
            object[] results = this.Invoke("ConfirmServerMessages", new object[] {
                        idWorkSpace,
                        idMessages});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of ConfirmServerMessages; the ids array is serialized when the request
        /// is sent.
        /// </summary>
        public System.IAsyncResult BeginConfirmServerMessages(string idWorkSpace, string[] idMessages, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConfirmServerMessages", new object[] {
                        idWorkSpace,
                        idMessages}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the ConfirmServerMessages reply; it must receive the IAsyncResult from
        /// BeginConfirmServerMessages and no other.
        /// </summary>
        public ServerResponse EndConfirmServerMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a message id with a time. timeSpecified carries XmlIgnore and is not an element
        /// itself; it tells the serializer whether to write time. With false, the time element is
        /// omitted whatever value time holds. If the flag is set to true and time is left as
        /// default(DateTime), the minimum date is sent.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/SendMessage", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse SendMessage(string idWorkSpace, string idMessage, System.DateTime time, [System.Xml.Serialization.XmlIgnoreAttribute()] bool timeSpecified) {
            // The flag must be passed in this slot right after time. Invoke maps array positions
            // to parameters, so reordering would pair the flag with the wrong value.
            object[] results = this.Invoke("SendMessage", new object[] {
                        idWorkSpace,
                        idMessage,
                        time,
                        timeSpecified});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of SendMessage with the same time and flag rule.
        /// </summary>
        public System.IAsyncResult BeginSendMessage(string idWorkSpace, string idMessage, System.DateTime time, bool timeSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendMessage", new object[] {
                        idWorkSpace,
                        idMessage,
                        time,
                        timeSpecified}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends an asynchronous SendMessage call.
        /// </summary>
        public ServerResponse EndSendMessage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Like SendMessage, but the message is a ClientCustomMessage object. Its XmlInclude list
        /// lets a DriversMessage or DriversSMSMessage be passed here and written with an xsi:type
        /// marking the subclass. A null message is sent as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/SendMessageEx", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse SendMessageEx(string idWorkSpace, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ClientCustomMessage clientMessage, System.DateTime time, [System.Xml.Serialization.XmlIgnoreAttribute()] bool timeSpecified) {
            // The serializer writes the runtime type of clientMessage. A subclass not listed in
            // the XmlInclude attributes of ClientCustomMessage makes Invoke throw before anything
            // is sent.
            object[] results = this.Invoke("SendMessageEx", new object[] {
                        idWorkSpace,
                        clientMessage,
                        time,
                        timeSpecified});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of SendMessageEx; the same subclass rule applies when the request is
        /// serialized.
        /// </summary>
        public System.IAsyncResult BeginSendMessageEx(string idWorkSpace, ClientCustomMessage clientMessage, System.DateTime time, bool timeSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendMessageEx", new object[] {
                        idWorkSpace,
                        clientMessage,
                        time,
                        timeSpecified}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends an asynchronous SendMessageEx call.
        /// </summary>
        public ServerResponse EndSendMessageEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends raw data as one base64 string. Nothing here encodes or checks it, so callers must
        /// pass text that is already base64. A null string goes out as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/SendRawData", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse SendRawData(string idWorkSpace, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string monitoringRawDataBase64) {
            // The whole payload is placed in a single element, so its size sets the size of the
            // request body.
            object[] results = this.Invoke("SendRawData", new object[] {
                        idWorkSpace,
                        monitoringRawDataBase64});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of SendRawData, useful for large payloads so the caller does not block
        /// during the upload.
        /// </summary>
        public System.IAsyncResult BeginSendRawData(string idWorkSpace, string monitoringRawDataBase64, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendRawData", new object[] {
                        idWorkSpace,
                        monitoringRawDataBase64}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends an asynchronous SendRawData call.
        /// </summary>
        public ServerResponse EndSendRawData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends an array of service messages typed as ClientServiceMessage. Each item is written
        /// with its runtime subclass, such as RouteGetRoute or RoutePointVisiting, which is allowed
        /// through the XmlInclude list on the base class. A null array is sent as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/IDataExchange_ClientVer_1_1/SendServiceMessage", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse SendServiceMessage(string idWorkSpace, [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")] ClientServiceMessage[] messages) {
            // One request carries all messages, so mixing subclasses in the array is allowed, as
            // long as each is registered on ClientServiceMessage.
            object[] results = this.Invoke("SendServiceMessage", new object[] {
                        idWorkSpace,
                        messages});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of SendServiceMessage.
        /// </summary>
        public System.IAsyncResult BeginSendServiceMessage(string idWorkSpace, ClientServiceMessage[] messages, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendServiceMessage", new object[] {
                        idWorkSpace,
                        messages}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends an asynchronous SendServiceMessage call.
        /// </summary>
        public ServerResponse EndSendServiceMessage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
    }
    
    /// <summary>
    /// Client for the logging operations. It has the same call shape as the data exchange client
    /// but its own binding, SOAP actions and default address.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_LoggingClient", Namespace="http://tempuri.org/")]
    public class BasicHttpBinding_LoggingClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// As with the other client, only Url is set here.
        /// </summary>
        public BasicHttpBinding_LoggingClient() {
            // The default is the data exchange base address with a Log suffix. Callers that change
            // one client's host must change this one separately.
            this.Url = "http://localhost:4444/DriversWorkSpace/Log";
        }
        /// <summary>
        /// Sends one log text with a time. The time element is written only when timeSpecified is
        /// true, and a null log is sent as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/LoggingClient/Send", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse Send(string idWorkSpace, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string log, System.DateTime time, [System.Xml.Serialization.XmlIgnoreAttribute()] bool timeSpecified) {
            // Argument order follows the parameter list, with each Specified flag right after its
            // value.
            object[] results = this.Invoke("Send", new object[] {
                        idWorkSpace,
                        log,
                        time,
                        timeSpecified});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of Send.
        /// </summary>
        public System.IAsyncResult BeginSend(string idWorkSpace, string log, System.DateTime time, bool timeSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Send", new object[] {
                        idWorkSpace,
                        log,
                        time,
                        timeSpecified}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends an asynchronous Send call.
        /// </summary>
        public ServerResponse EndSend(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends log text with a file name and set fields. setOrder is written only when
        /// setOrderSpecified is true, and isFinalPart only when isFinalPartSpecified is true. For
        /// example, passing isFinalPart true with isFinalPartSpecified false sends no isFinalPart
        /// element at all. setId is a plain string without IsNullable, so null omits it, while null
        /// log or fileName is sent as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dispatch.example/LoggingClient/SendFromFile", RequestNamespace="http://dispatch.example", ResponseNamespace="http://dispatch.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerResponse SendFromFile(string idWorkSpace, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string log, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string fileName, string setId, int setOrder, [System.Xml.Serialization.XmlIgnoreAttribute()] bool setOrderSpecified, bool isFinalPart, [System.Xml.Serialization.XmlIgnoreAttribute()] bool isFinalPartSpecified) {
            // All eight values go in declared order. Each flag must sit directly after the value
            // it governs for the serializer to pair them.
            object[] results = this.Invoke("SendFromFile", new object[] {
                        idWorkSpace,
                        log,
                        fileName,
                        setId,
                        setOrder,
                        setOrderSpecified,
                        isFinalPart,
                        isFinalPartSpecified});
            return ((ServerResponse)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of SendFromFile with the same flag rules.
        /// </summary>
        public System.IAsyncResult BeginSendFromFile(string idWorkSpace, string log, string fileName, string setId, int setOrder, bool setOrderSpecified, bool isFinalPart, bool isFinalPartSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendFromFile", new object[] {
                        idWorkSpace,
                        log,
                        fileName,
                        setId,
                        setOrder,
                        setOrderSpecified,
                        isFinalPart,
                        isFinalPartSpecified}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends an asynchronous SendFromFile call.
        /// </summary>
        public ServerResponse EndSendFromFile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServerResponse)(results[0]));
        }
    }
    
    /// <summary>
    /// Empty base type for the items of SendServiceMessage. Its XmlInclude attributes register all
    /// four subclasses, so the serializer accepts and writes them when the declared type is this
    /// one. A new subclass needs an XmlInclude here to be sendable.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoutePointOperation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RouteGetRoute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoutePointVisiting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoutePointCanseling))]
    public class ClientServiceMessage {
    }
    
    /// <summary>
    /// Service message carrying only a HaulId string, written as an element in the data contract
    /// namespace.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class RouteGetRoute : ClientServiceMessage {
        
        /// <summary>
        /// Stays null unless set; a null value is left out of the XML.
        /// </summary>
        private string haulIdField;
        
        public string HaulId {
            get {
                return this.haulIdField;
            }
            set {
                this.haulIdField = value;
            }
        }
    }
    
    /// <summary>
    /// Service message about a route point: a HaulId, a RoutePointId and an optional SendingTime.
    /// Its two empty subclasses add no members. Those subclasses are registered here and on
    /// ClientServiceMessage, so each is written with its own xsi:type.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoutePointCanseling))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoutePointVisiting))]
    public class RoutePointOperation : ClientServiceMessage {
        
        /// <summary>
        /// Backing fields hold the values the serializer reads through the public properties.
        /// </summary>
        private string haulIdField;
        
        private string routePointIdField;
        
        private System.DateTime sendingTimeField;
        
        /// <summary>
        /// Drives whether SendingTime is serialized. It starts false, so the time is left out
        /// unless a caller sets SendingTimeSpecified.
        /// </summary>
        private bool sendingTimeFieldSpecified;
        
        public string HaulId {
            get {
                return this.haulIdField;
            }
            set {
                this.haulIdField = value;
            }
        }
        
        public string RoutePointId {
            get {
                return this.routePointIdField;
            }
            set {
                this.routePointIdField = value;
            }
        }
        
        /// <summary>
        /// Setting this alone does not send it; SendingTimeSpecified must also be true.
        /// </summary>
        public System.DateTime SendingTime {
            get {
                return this.sendingTimeField;
            }
            set {
                this.sendingTimeField = value;
            }
        }
        
        /// <summary>
        /// Read by XmlSerializer by name, as SendingTime plus Specified. Renaming either property
        /// breaks the pairing, and the time would then always be written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendingTimeSpecified {
            get {
                return this.sendingTimeFieldSpecified;
            }
            set {
                this.sendingTimeFieldSpecified = value;
            }
        }
    }
    
    /// <summary>
    /// Adds no members. Its only effect on the wire is the xsi:type naming this class, which
    /// distinguishes it from RoutePointOperation.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class RoutePointVisiting : RoutePointOperation {
    }
    
    /// <summary>
    /// Adds no members; it differs from RoutePointVisiting only in the xsi:type it writes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class RoutePointCanseling : RoutePointOperation {
    }
    
    /// <summary>
    /// Empty base type for SendMessageEx. It registers DriversMessage and DriversSMSMessage so
    /// either can pass through a parameter declared as this type.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DriversMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DriversSMSMessage))]
    public class ClientCustomMessage {
    }
    
    /// <summary>
    /// Custom message carrying a MessageId. It also registers DriversSMSMessage, so that subclass
    /// serializes where this type is declared.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DriversSMSMessage))]
    public class DriversMessage : ClientCustomMessage {
        
        /// <summary>
        /// A null id is omitted from the XML.
        /// </summary>
        private string messageIdField;
        
        public string MessageId {
            get {
                return this.messageIdField;
            }
            set {
                this.messageIdField = value;
            }
        }
    }
    
    /// <summary>
    /// DriversMessage plus a DeliveryId; it inherits MessageId and is written with its own
    /// xsi:type.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class DriversSMSMessage : DriversMessage {
        
        private string deliveryIdField;
        
        public string DeliveryId {
            get {
                return this.deliveryIdField;
            }
            set {
                this.deliveryIdField = value;
            }
        }
    }
    
    /// <summary>
    /// One point of a route as it travels in XML. Each value-type member has a Specified flag that
    /// starts false, so a new instance writes none of them until the flags are set; reference
    /// strings are written when non-null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class RoutePoint {
        
        /// <summary>
        /// Backing fields are listed in pairs: each value-type field is followed by its Specified
        /// flag.
        /// </summary>
        private System.DateTime arrivalTimeField;
        
        /// <summary>
        /// Default false; ArrivalTime is left out unless this is set.
        /// </summary>
        private bool arrivalTimeFieldSpecified;
        
        private string deliveryIdField;
        
        private string deliveryPointIdField;
        
        private string descriptionField;
        
        private double durationStayField;
        
        private bool durationStayFieldSpecified;
        
        private string haulIdField;
        
        private int indexField;
        
        private bool indexFieldSpecified;
        
        private bool isWarehouseField;
        
        private bool isWarehouseFieldSpecified;
        
        private double latitudeField;
        
        private bool latitudeFieldSpecified;
        
        private double longitudeField;
        
        private bool longitudeFieldSpecified;
        
        private string routePointIdField;
        
        /// <summary>
        /// Typed by an enum declared elsewhere; stateFieldSpecified decides whether it is written.
        /// </summary>
        private СостояниеПосещенияТочкиМаршрутаСопровождения stateField;
        
        private bool stateFieldSpecified;
        
        private string textField;
        
        /// <summary>
        /// Setting ArrivalTime does not send it on its own; ArrivalTimeSpecified must be true too,
        /// and when reading, the serializer sets that flag if the element is present.
        /// </summary>
        public System.DateTime ArrivalTime {
            get {
                return this.arrivalTimeField;
            }
            set {
                this.arrivalTimeField = value;
            }
        }
        
        /// <summary>
        /// Paired with ArrivalTime by name for XmlSerializer; it is kept out of the XML by
        /// XmlIgnore.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArrivalTimeSpecified {
            get {
                return this.arrivalTimeFieldSpecified;
            }
            set {
                this.arrivalTimeFieldSpecified = value;
            }
        }
        
        public string DeliveryId {
            get {
                return this.deliveryIdField;
            }
            set {
                this.deliveryIdField = value;
            }
        }
        
        public string DeliveryPointId {
            get {
                return this.deliveryPointIdField;
            }
            set {
                this.deliveryPointIdField = value;
            }
        }
        
        /// <summary>
        /// Null is written as an xsi:nil element, unlike DeliveryId and the other plain strings,
        /// which are omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <summary>
        /// Sent only when DurationStaySpecified is true; the value is an unconstrained double.
        /// </summary>
        public double DurationStay {
            get {
                return this.durationStayField;
            }
            set {
                this.durationStayField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DurationStaySpecified {
            get {
                return this.durationStayFieldSpecified;
            }
            set {
                this.durationStayFieldSpecified = value;
            }
        }
        
        public string HaulId {
            get {
                return this.haulIdField;
            }
            set {
                this.haulIdField = value;
            }
        }
        
        public int Index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        /// <summary>
        /// Without this flag, Index is never written, even when it is set to a nonzero value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndexSpecified {
            get {
                return this.indexFieldSpecified;
            }
            set {
                this.indexFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Because of the Specified pattern, false is only sent when IsWarehouseSpecified is true;
        /// otherwise the element is absent, which is distinct from false.
        /// </summary>
        public bool IsWarehouse {
            get {
                return this.isWarehouseField;
            }
            set {
                this.isWarehouseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsWarehouseSpecified {
            get {
                return this.isWarehouseFieldSpecified;
            }
            set {
                this.isWarehouseFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Latitude and Longitude each have their own flag, so one can be sent without the other.
        /// </summary>
        public double Latitude {
            get {
                return this.latitudeField;
            }
            set {
                this.latitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatitudeSpecified {
            get {
                return this.latitudeFieldSpecified;
            }
            set {
                this.latitudeFieldSpecified = value;
            }
        }
        
        public double Longitude {
            get {
                return this.longitudeField;
            }
            set {
                this.longitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LongitudeSpecified {
            get {
                return this.longitudeFieldSpecified;
            }
            set {
                this.longitudeFieldSpecified = value;
            }
        }
        
        public string RoutePointId {
            get {
                return this.routePointIdField;
            }
            set {
                this.routePointIdField = value;
            }
        }
        
        /// <summary>
        /// The default enum value is the one whose underlying number is zero; it is sent only when
        /// StateSpecified is true.
        /// </summary>
        public СостояниеПосещенияТочкиМаршрутаСопровождения State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <summary>
        /// Paired by name with State for XmlSerializer.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StateSpecified {
            get {
                return this.stateFieldSpecified;
            }
            set {
                this.stateFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Like Description, a null Text is sent as nil rather than omitted.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    /// <summary>
    /// Wraps the ordered array of route points. The order is the array order; nothing here sorts by
    /// Index.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class Route {
        
        private RoutePoint[] routePointsField;
        
        /// <summary>
        /// A null array is written as nil; an empty array is written as an empty RoutePoints
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public RoutePoint[] RoutePoints {
            get {
                return this.routePointsField;
            }
            set {
                this.routePointsField = value;
            }
        }
    }
}
