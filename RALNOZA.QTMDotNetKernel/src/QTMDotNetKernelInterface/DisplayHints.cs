using System;

namespace RALNOZA.QTMDotNetKernelInterface
{
    /// <summary>
    /// How the host shows and edits a parameter value. The host tests single bits and also
    /// compares with the raw values 2 (true/false), 8 (name=value list), 256 (constraint list),
    /// 4096 (yes/no), 8192 (on/off) and 12288 (true/false from the data type).
    /// </summary>
    [Flags]
    public enum DisplayHints
    {
        None = 0,
        ReadOnly = 1,
        CheckBox = 2,
        Button = 4,
        ComboDataStr = 8,
        SerObj_Button = 16,
        ComboBox = 256,
        Normal_Text = 512,
        YesNoCheckBox = 4096,
        OnOffCheckBox = 8192,
        Checkbox_DataType = YesNoCheckBox | OnOffCheckBox,
        YesNoSpecialCheckBox = 16384
    }
}
