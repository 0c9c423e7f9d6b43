/*
 * Holds one set of connection, timing and scheduling settings as an XML-serializable data object
 * with value equality. Each numeric, boolean and date setting has a paired Specified flag.
 * XmlSerializer reads that flag to decide whether to write the element, and sets it when the
 * element is read. String settings have no flag; when null they are written as a nil element.
 * Equals, GetHashCode and the == and != operators all use the same fourteen settings, so instances
 * with matching values compare equal and hash alike.
 */
namespace ZALTANO.DriversWorkSpace.Exchange {
    using System;
    using System.Xml.Serialization;
    
    /// <summary>
    /// The debugger steps over these members, the designer opens the class in code view, and
    /// XmlType puts the type in the given XML namespace. Changing that namespace changes the
    /// element names on the wire, and a peer expecting the old one will no longer match.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class Settings {
        
        /// <summary>
        /// Holds the value behind BaudRate. It is only written to XML when baudRateFieldSpecified
        /// is true.
        /// </summary>
        private int baudRateField;
        
        /// <summary>
        /// Defaults to false. A value assigned through BaudRate alone is therefore left out of the
        /// XML until BaudRateSpecified is also set to true.
        /// </summary>
        private bool baudRateFieldSpecified;
        
        private string commPortField;
        
        /// <summary>
        /// Serialized like the other strings but not compared by Equals or hashed by GetHashCode.
        /// Two instances that differ only here are treated as equal.
        /// </summary>
        private string dataBaseDirectoryField;
        
        private string descriptionField;
        
        private bool individualSettingsField;
        
        private bool individualSettingsFieldSpecified;
        
        private string passwordField;
        
        private int pollingIntervalField;
        
        private bool pollingIntervalFieldSpecified;
        
        private int portField;
        
        private bool portFieldSpecified;
        
        private int sendingIntervalField;
        
        private bool sendingIntervalFieldSpecified;

        private int sendingLogTimePeriodField;
        
        private bool sendingLogTimePeriodFieldSpecified;
        
        private string serverField;
        
        private int storingIntervalField;
        
        private bool storingIntervalFieldSpecified;

        private int terminalIsAliveTimePeriodField;
        
        private bool terminalIsAliveTimePeriodFieldSpecified;
        
        /// <summary>
        /// Defaults to DateTime.MinValue when never assigned or read from XML. It is still used in
        /// equality and hashing whether or not timeBeginningFieldSpecified is set.
        /// </summary>
        private System.DateTime timeBeginningField;
        
        private bool timeBeginningFieldSpecified;
        
        private System.DateTime timeEndField;
        
        private bool timeEndFieldSpecified;
        
        /// <summary>
        /// Getter and setter only touch the backing field. Setting a value does not flip
        /// BaudRateSpecified, so callers that want the value serialized must set both.
        /// </summary>
        public int BaudRate {
            get {
                return this.baudRateField;
            }
            set {
                this.baudRateField = value;
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML. XmlSerializer still recognizes the
        /// Xxx/XxxSpecified naming pair and uses the flag to control the BaudRate element.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BaudRateSpecified {
            get {
                return this.baudRateFieldSpecified;
            }
            set {
                this.baudRateFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// IsNullable=true writes a null CommPort as an element marked xsi:nil rather than omitting
        /// it. On reading, that nil element comes back as null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CommPort {
            get {
                return this.commPortField;
            }
            set {
                this.commPortField = value;
            }
        }
        
        /// <summary>
        /// Not part of Equals or GetHashCode, so changing it does not change an instance's equality
        /// or hash.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DataBaseDirectory {
            get {
                return this.dataBaseDirectoryField;
            }
            set {
                this.dataBaseDirectoryField = value;
            }
        }
        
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
        /// Paired with IndividualSettingsSpecified. The false default is indistinguishable from an
        /// explicit false unless the flag is checked.
        /// </summary>
        public bool IndividualSettings {
            get {
                return this.individualSettingsField;
            }
            set {
                this.individualSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndividualSettingsSpecified {
            get {
                return this.individualSettingsFieldSpecified;
            }
            set {
                this.individualSettingsFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Serialized as plain element text like the other strings and compared by ordinal string
        /// equality in Equals.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public int PollingInterval {
            get {
                return this.pollingIntervalField;
            }
            set {
                this.pollingIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PollingIntervalSpecified {
            get {
                return this.pollingIntervalFieldSpecified;
            }
            set {
                this.pollingIntervalFieldSpecified = value;
            }
        }
        
        public int Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PortSpecified {
            get {
                return this.portFieldSpecified;
            }
            set {
                this.portFieldSpecified = value;
            }
        }
        
        public int SendingInterval {
            get {
                return this.sendingIntervalField;
            }
            set {
                this.sendingIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendingIntervalSpecified {
            get {
                return this.sendingIntervalFieldSpecified;
            }
            set {
                this.sendingIntervalFieldSpecified = value;
            }
        }
        
        public int SendingLogTimePeriod {
            get {
                return this.sendingLogTimePeriodField;
            }
            set {
                this.sendingLogTimePeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendingLogTimePeriodSpecified {
            get {
                return this.sendingLogTimePeriodFieldSpecified;
            }
            set {
                this.sendingLogTimePeriodFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Server {
            get {
                return this.serverField;
            }
            set {
                this.serverField = value;
            }
        }
        
        public int StoringInterval {
            get {
                return this.storingIntervalField;
            }
            set {
                this.storingIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StoringIntervalSpecified {
            get {
                return this.storingIntervalFieldSpecified;
            }
            set {
                this.storingIntervalFieldSpecified = value;
            }
        }

        public int TerminalIsAliveTimePeriod {
            get {
                return this.terminalIsAliveTimePeriodField;
            }
            set {
                this.terminalIsAliveTimePeriodField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TerminalIsAliveTimePeriodSpecified {
            get {
                return this.terminalIsAliveTimePeriodFieldSpecified;
            }
            set {
                this.terminalIsAliveTimePeriodFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Compared with DateTime equality in Equals, which looks only at ticks. Two values with
        /// the same clock time but different Kind therefore count as equal.
        /// </summary>
        public System.DateTime TimeBeginning {
            get {
                return this.timeBeginningField;
            }
            set {
                this.timeBeginningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeBeginningSpecified {
            get {
                return this.timeBeginningFieldSpecified;
            }
            set {
                this.timeBeginningFieldSpecified = value;
            }
        }
        
        public System.DateTime TimeEnd {
            get {
                return this.timeEndField;
            }
            set {
                this.timeEndField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeEndSpecified {
            get {
                return this.timeEndFieldSpecified;
            }
            set {
                this.timeEndFieldSpecified = value;
            }
        }

        /// <summary>
        /// Returns true only for a non-null Settings instance whose fourteen compared settings all
        /// match. No Specified flag and not DataBaseDirectory take part.
        /// </summary>
        public override bool Equals(object obj) {
            bool result = false;

            // A null argument falls through and leaves result false.
            if (!object.ReferenceEquals(obj, null)) {
                // Any object that is not a Settings, including a different type with the same
                // values, leaves result false.
                if (obj is Settings) {
                    Settings value = obj as Settings;

                    // Evaluation stops at the first mismatch. Strings use value equality, so two
                    // null CommPort values match, and a null and an empty string do not.
                    result = this.BaudRate == value.BaudRate
                                    && this.CommPort == value.CommPort
                                    && this.Description == value.Description
                                    && this.IndividualSettings == value.IndividualSettings
                                    && this.Password == value.Password
                                    && this.PollingInterval == value.PollingInterval
                                    && this.Port == value.Port
                                    && this.SendingInterval == value.SendingInterval
                                    && this.Server == value.Server
                                    && this.StoringInterval == value.StoringInterval
                                    && this.TimeBeginning == value.TimeBeginning
                                    && this.TimeEnd == value.TimeEnd
                                    && this.SendingLogTimePeriod == value.SendingLogTimePeriod
                                    && this.TerminalIsAliveTimePeriod == value.TerminalIsAliveTimePeriod;
                }
            }

            return result;
        }

        /// <summary>
        /// Combines, by XOR, the hash of exactly the settings Equals compares, so equal instances
        /// yield equal hashes. Null strings contribute 0. Int32 hashes are the values themselves,
        /// so matching values in two int settings cancel. For example, PollingInterval 5 and
        /// SendingInterval 5 give 5 ^ 5 = 0. All settings are mutable, so an instance used as a
        /// dictionary key must not be changed while stored.
        /// </summary>
        public override int GetHashCode() {
            int result = this.BaudRate.GetHashCode()
                        ^ (this.CommPort != null ? this.CommPort.GetHashCode() : 0)
                        ^ (this.Description != null ? this.Description.GetHashCode() : 0)
                        ^ this.IndividualSettings.GetHashCode()
                        ^ (this.Password != null ? this.Password.GetHashCode() : 0)
                        ^ this.PollingInterval.GetHashCode()
                        ^ this.Port.GetHashCode()
                        ^ this.SendingInterval.GetHashCode()
                        ^ (this.Server != null ? this.Server.GetHashCode() : 0)
                        ^ this.StoringInterval.GetHashCode()
                        ^ this.TimeBeginning.GetHashCode()
                        ^ this.TimeEnd.GetHashCode()
                        ^ this.SendingLogTimePeriod.GetHashCode()
                        ^ this.TerminalIsAliveTimePeriod.GetHashCode();
            return result;
        }

        /// <summary>
        /// Both non-null delegates to Equals, both null gives true, and exactly one null gives
        /// false. ReferenceEquals is used for the null checks because comparing with == inside this
        /// operator would call it again recursively.
        /// </summary>
        public static bool operator == (Settings obj1, Settings obj2) {
            bool result = false;

            // Only reached with two real instances, so obj1.Equals cannot be called on null.
            if (!object.ReferenceEquals(obj1, null) && !object.ReferenceEquals(obj2, null)) {
                result = obj1.Equals(obj2);
            }
            else if (object.ReferenceEquals(obj1, null) && object.ReferenceEquals(obj2, null)) {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Defined as the negation of ==, so the null rules match: two nulls are not unequal, and
        /// one null is unequal to any instance.
        /// </summary>
        public static bool operator != (Settings obj1, Settings obj2) {
            return !(obj1 == obj2);
        }
    }
}
