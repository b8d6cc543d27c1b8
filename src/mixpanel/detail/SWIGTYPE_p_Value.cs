/*
 * Opaque wrapper that holds a native pointer in a HandleRef so it can be passed to native calls.
 */
namespace mixpanel.detail
{
    public class SWIGTYPE_p_Value
    {
        private System.Runtime.InteropServices.HandleRef swigCPtr;
        internal SWIGTYPE_p_Value(global::System.IntPtr cPtr, bool futureUse)
        {
            swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        protected SWIGTYPE_p_Value()
        {
            swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }

        internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_Value obj)
        {
            // A null wrapper maps to a zero pointer, so callers can pass null through to native
            // code.
            return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
        }
    }
}
