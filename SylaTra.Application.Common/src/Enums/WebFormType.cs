/*
 * Field kinds a web form can contain, from checkboxes and lists to dates, signatures and text;
 * None is zero and is distinct from Blank.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum WebFormType
    {
        None,
        Blank,
        CheckBox,
        LeftCheckBox,
        MultiCheckBox,
        ComboBox,
        Date,
        Html,
        Label,
        WideLabel,
        ListBox,
        MultiListBox,
        Numeric,
        Phone,
        Radio,
        Signature,
        TextArea,
        Text,
        ShortText
    }
}
