namespace FenviRa.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("FenviRa.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap OK
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("OK"))); }
        }

        internal static global::System.Drawing.Bitmap cross
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("cross"))); }
        }

        internal static global::System.Drawing.Bitmap connected
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("connected"))); }
        }

        internal static global::System.Drawing.Bitmap BT
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("BT"))); }
        }

        internal static global::System.Drawing.Bitmap progress_bar
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar"))); }
        }
    }
}
