/*
 * Gives the shared settings instance a second access point, the static Settings property.
 */
namespace PersianMessageBox.My;

using System.CodeDom.Compiler;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Resources;
using System.ComponentModel.Design;

/// <summary>
/// These attributes mark the class as a Visual Basic module with a hidden name, so Settings can be
/// used without naming the class.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::Microsoft.VisualBasic.CompilerServices.StandardModule(), global::Microsoft.VisualBasic.HideModuleNameAttribute()]
internal sealed class MySettingsProperty
{
    [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
    internal static global::PersianMessageBox.My.MySettings Settings
    {
        get
        {
            // This returns the object held by MySettings.Default, so every call gets the same
            // instance.
            return PersianMessageBox.My.MySettings.Default;
        }
    }
}
