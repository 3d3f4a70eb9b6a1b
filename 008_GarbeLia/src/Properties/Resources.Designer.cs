namespace GarbeLia.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GarbeLia.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string AdjustAutomatically
        {
            get
            {
                return ResourceManager.GetString("AdjustAutomatically", resourceCulture);
            }
        }

        public static string AdjustInManual
        {
            get
            {
                return ResourceManager.GetString("AdjustInManual", resourceCulture);
            }
        }

        public static string Close
        {
            get
            {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        public static string ErrorCannotReadOnPC
        {
            get
            {
                return ResourceManager.GetString("ErrorCannotReadOnPC", resourceCulture);
            }
        }

        public static string ErrorFailedUnknown
        {
            get
            {
                return ResourceManager.GetString("ErrorFailedUnknown", resourceCulture);
            }
        }

        public static string ErrorFileNotFound
        {
            get
            {
                return ResourceManager.GetString("ErrorFileNotFound", resourceCulture);
            }
        }

        public static string ErrorOnDetectOpenGL
        {
            get
            {
                return ResourceManager.GetString("ErrorOnDetectOpenGL", resourceCulture);
            }
        }

        public static string Execute
        {
            get
            {
                return ResourceManager.GetString("Execute", resourceCulture);
            }
        }

        public static string InitAppNoteAboutCloseRunnningApp
        {
            get
            {
                return ResourceManager.GetString("InitAppNoteAboutCloseRunnningApp", resourceCulture);
            }
        }

        public static string OpenglOver1_5
        {
            get
            {
                return ResourceManager.GetString("OpenglOver1_5", resourceCulture);
            }
        }

        public static string OpenglOver1_5_detail
        {
            get
            {
                return ResourceManager.GetString("OpenglOver1_5_detail", resourceCulture);
            }
        }

        public static string OpenglUnder1_5
        {
            get
            {
                return ResourceManager.GetString("OpenglUnder1_5", resourceCulture);
            }
        }

        public static string OpenglUnder1_5_detail
        {
            get
            {
                return ResourceManager.GetString("OpenglUnder1_5_detail", resourceCulture);
            }
        }

        public static string RestLang
        {
            get
            {
                return ResourceManager.GetString("RestLang", resourceCulture);
            }
        }

        public static string SubGuidance
        {
            get
            {
                return ResourceManager.GetString("SubGuidance", resourceCulture);
            }
        }

        public static string SuccessMessageBase
        {
            get
            {
                return ResourceManager.GetString("SuccessMessageBase", resourceCulture);
            }
        }

        public static string SuccessMessageOver15
        {
            get
            {
                return ResourceManager.GetString("SuccessMessageOver15", resourceCulture);
            }
        }

        public static string SuccessMessageUnder15
        {
            get
            {
                return ResourceManager.GetString("SuccessMessageUnder15", resourceCulture);
            }
        }

        public static string TopGuidance
        {
            get
            {
                return ResourceManager.GetString("TopGuidance", resourceCulture);
            }
        }

        public static string WarnInitAppCauseRunnningApp
        {
            get
            {
                return ResourceManager.GetString("WarnInitAppCauseRunnningApp", resourceCulture);
            }
        }

        public static string YourOpenGLverIs
        {
            get
            {
                return ResourceManager.GetString("YourOpenGLverIs", resourceCulture);
            }
        }
    }
}
