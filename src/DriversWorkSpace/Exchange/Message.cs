/*
 * Holds one message (id, text and an SMS flag) in a shape XmlSerializer can read and write under
 * the given XML namespace. The SMS flag is written only when its companion "Specified" flag is
 * set.
 */
namespace ZALTANO.DriversWorkSpace.Exchange {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace")]
    public class Message {
        
        private string idField;
        
        private bool isSMSField;
        
        private bool isSMSFieldSpecified;
        
        private string textField;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public bool IsSMS {
            get {
                return this.isSMSField;
            }
            set {
                this.isSMSField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer writes IsSMS only while this is true, and sets it when reading a document
        /// that contains IsSMS. It defaults to false, so setting IsSMS alone leaves the element
        /// out.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsSMSSpecified {
            get {
                return this.isSMSFieldSpecified;
            }
            set {
                this.isSMSFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// A null Text is still written, as an element marked xsi:nil, rather than left out.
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

        /// <summary>
        /// Returns Text as is, so the result is null when no text is set.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

    }
}
