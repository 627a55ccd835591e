/*
 * Carries one validation failure as a serializable code, message and optional extra text, such as
 * the ET001 or P001 entries built by Validate.
 */
using System;
using System.Runtime.Serialization;

namespace RENRILIO.Model.Shared
{
    [DataContract]
    public class ValidationError
    {
        [DataMember]
        public String Number { get; set; }
        [DataMember]
        public String Message { get; set; }
        [DataMember]
        public String MessageAddOn { get; set; }

        /// <summary>
        /// MessageAddOn stays null with this constructor.
        /// </summary>
        public ValidationError(String Number, String Message)
        {
            this.Number = Number;
            this.Message = Message;
        }

        public ValidationError(String Number, String Message, String MessageAddOn)
        {
            this.Number = Number;
            this.Message = Message;
            this.MessageAddOn = MessageAddOn;
        }
    }
}
