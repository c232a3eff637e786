/*
 * Holds the result of a policy lookup, the location it came from and its value, with typed
 * variants for bool and string values.
 */
using System;

namespace GarbeDor {
    public class PolicyObject {
        public PolicyLocation Location {
            get;
            set;
        }

        public Object PolicyValue {
            get;
            set;
        }
    }

    public class BooleanPolicyObject : PolicyObject {
        /// <summary>
        /// new hides the base PolicyValue, so a value set here is not seen through a PolicyObject
        /// reference, which still reads the base property.
        /// </summary>
        public new bool PolicyValue {
            get;
            set;
        }

        public BooleanPolicyObject() : this(PolicyLocation.Unknown, false) { }

        public BooleanPolicyObject(PolicyLocation path, bool isConstant) {
            this.Location = path;
            this.PolicyValue = isConstant;
        }
    }

    public class StringPolicyObject : PolicyObject
    {
        public new string PolicyValue
        {
            get;
            set;
        }

        public StringPolicyObject() : this(PolicyLocation.Unknown, "") { }

        public StringPolicyObject(PolicyLocation path, string isConstant)
        {
            this.Location = path;
            this.PolicyValue = isConstant;
        }
    }
}
