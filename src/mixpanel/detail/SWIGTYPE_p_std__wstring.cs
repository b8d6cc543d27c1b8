/*
 * Opaque wrapper for a native pointer, kept in a HandleRef whose owner is the wrapper itself,
 * which keeps the wrapper reachable while a native call uses the pointer.
 */
namespace mixpanel.detail
{
    public class SWIGTYPE_p_std__wstring
    {
        private System.Runtime.InteropServices.HandleRef swigCPtr;
        internal SWIGTYPE_p_std__wstring(global::System.IntPtr cPtr, bool futureUse)
        {
            swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        protected SWIGTYPE_p_std__wstring()
        {
            swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }

        internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_std__wstring obj)
        {
            // A null argument yields a zero pointer rather than throwing.
            return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
        }
    }
}
