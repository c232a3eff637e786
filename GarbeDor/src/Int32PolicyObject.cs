/*
 * Pairs an integer policy value with a PolicyLocation; the parameterless constructor uses Unknown
 * and zero.
 */
namespace GarbeDor
{
    public class Int32PolicyObject : PolicyObject
    {
        public Int32PolicyObject()
            : this(PolicyLocation.Unknown, 0)
        { }
        public Int32PolicyObject(PolicyLocation path, int isConstant)
        {
            this.Location = path;
            // The isConstant argument is stored unchanged as the value.
            this.PolicyValue = isConstant;
        }
        public int PolicyValue { set; get; }
    }
}
