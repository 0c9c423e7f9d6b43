namespace ZALTANO.DriversWorkSpace.Exchange {
    
    /// <summary>
    /// Ответ сервера на вызов, не возвращающий данных.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class ServerResponse {
        
        private string exceptionField;
        
        private bool failedField;
        
        private bool failedFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Exception {
            get {
                return this.exceptionField;
            }
            set {
                this.exceptionField = value;
            }
        }
        
        public bool Failed {
            get {
                return this.failedField;
            }
            set {
                this.failedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FailedSpecified {
            get {
                return this.failedFieldSpecified;
            }
            set {
                this.failedFieldSpecified = value;
            }
        }
    }
    
    /// <summary>
    /// Ответ сервера на GetServerMessages: сообщения сервера для клиента.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class ServerResponseOfArrayOfServerMessageXsVphXW2 {
        
        private ServerMessage[] dataField;
        
        private string exceptionField;
        
        private bool failedField;
        
        private bool failedFieldSpecified;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ServerMessage[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Exception {
            get {
                return this.exceptionField;
            }
            set {
                this.exceptionField = value;
            }
        }
        
        public bool Failed {
            get {
                return this.failedField;
            }
            set {
                this.failedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FailedSpecified {
            get {
                return this.failedFieldSpecified;
            }
            set {
                this.failedFieldSpecified = value;
            }
        }
    }
    
    /// <summary>
    /// Базовый тип сообщений сервера; вид сообщения передаётся в xsi:type.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NeedRegister))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RemoveRoute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateMessagesList))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdatePointVisiting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateRoute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateSettings))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateSoftware))]
    public class ServerMessage {
        
        private string idField;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class NeedRegister : ServerMessage {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class RemoveRoute : ServerMessage {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class UpdateMessagesList : ServerMessage {
        
        private Message messageField;
        
        private UpdateType updateTypeField;
        
        private bool updateTypeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Message Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public UpdateType UpdateType {
            get {
                return this.updateTypeField;
            }
            set {
                this.updateTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UpdateTypeSpecified {
            get {
                return this.updateTypeFieldSpecified;
            }
            set {
                this.updateTypeFieldSpecified = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class UpdatePointVisiting : ServerMessage {
        
        private string routePointIdField;
        
        public string RoutePointId {
            get {
                return this.routePointIdField;
            }
            set {
                this.routePointIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class UpdateRoute : ServerMessage {
        
        private System.DateTime applicationTimeField;
        
        private bool applicationTimeFieldSpecified;
        
        private Route routeField;
        
        public System.DateTime ApplicationTime {
            get {
                return this.applicationTimeField;
            }
            set {
                this.applicationTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApplicationTimeSpecified {
            get {
                return this.applicationTimeFieldSpecified;
            }
            set {
                this.applicationTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Route Route {
            get {
                return this.routeField;
            }
            set {
                this.routeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class UpdateSettings : ServerMessage {
        
        private Settings settingsField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Settings Settings {
            get {
                return this.settingsField;
            }
            set {
                this.settingsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class UpdateSoftware : ServerMessage {
        
        private byte[] binariesDataField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] BinariesData {
            get {
                return this.binariesDataField;
            }
            set {
                this.binariesDataField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public enum UpdateType {
        
        Addition,
        
        Clear,
    }
    
    /// <summary>
    /// Состояние посещения точки маршрута: _ - не посещена, B - посещение отмечено водителем, V - посещение отмечено сервером, X - посещение отменено водителем.
    /// Имена членов - значения элемента State в ответе сервера.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public enum СостояниеПосещенияТочкиМаршрутаСопровождения {
        
        _,
        
        B,
        
        V,
        
        X,
    }
}
