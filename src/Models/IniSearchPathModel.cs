/*
 * Page for choosing where the client settings file goes, with fixed prompt texts. The constructor
 * subscribes to the parent's IniSearchPath PropertyChanged, so any change there re-announces
 * IsCustomVisible. The custom path is validated only while the custom option is selected.
 */
using System.ComponentModel;
namespace CustomBA.Models
{
    /// <summary>
    /// Where to save LTClient.ini
    /// </summary>
    internal class IniSearchPathModel : PageModelCentral
    {
        public IniSearchPathModel(MainModel parent)
            : base(parent)
        {
            parent.IniSearchPath.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                NotifyPropertyChanged("IsCustomVisible");
            };
        }

        public override string GetTitle()
        {
            return "User Settings Location";
        }

        public string Prompt1
        {
            get
            {
                return "Specify a directory for the BriralixONE client setting file.";
            }
        }

        public string Prompt2
        {
            get
            {
                return "You can use the variables %LT_INSTALLDIR%, %WINDIR%, %CSIDL_APPDATA%, %CSIDL_COMMON_APPDATA% and %CSIDL_LOCAL_APPDATA%.";
            }
        }

        public bool IsCustomVisible
        {
            get
            {
                return Parent.IniSearchPath.Option == IniSearchPathOptions.custom;
            }
        }

        public override bool HasErrors()
        {
            // While any non-custom option is selected the path is ignored, so an invalid
            // IniSearchPath.Path raises no error.
            return IsCustomVisible && !this.IsPropertyValid("IniSearchPath.Path");
        }

    }
}
