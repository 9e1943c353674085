/*
 * Holds the assembly's application settings and gives out one shared instance of them through
 * Default.
 */
namespace PersianMessageBox.My;

using System.CodeDom.Compiler;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using System.Configuration;
using System.ComponentModel;


[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
{
    /// <summary>
    /// The instance is built once, at the first use of the class. It is wrapped by
    /// ApplicationSettingsBase.Synchronized, so every caller of Default gets the same object with
    /// synchronized access.
    /// </summary>
    private static MySettings defaultInstance = (MySettings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new global::PersianMessageBox.My.MySettings());

    public static MySettings Default
    {
        get
        {
            return defaultInstance;
        }
    }
}
