/*
 * Declares delegate types for join lines, slider values and change notification; the object[]
 * parameters carry untyped arguments whose layout caller and handler must agree on.
 */
namespace Evritra.SimpleTap
{
    public delegate void DelegateDrawJoinLine(object[] param);
    public delegate int DelegateGetCurrentSliderValue();
    public delegate void DelegateMoveJoinRectangle(object[] param);
    public delegate void DelegateRemoveJoinLine();
    public delegate void DelegateRemoveSlider();
    public delegate void DelegateSetValue(int iValue);
    public delegate void DelegateValueChanged();
}
