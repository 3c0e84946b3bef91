/*
 * A label-based capture field exposing its control Tag through ICaptureField.
 */
namespace VALBERIO.Dashboard
{
    public class TextOnlyPlus : LabelPlusAbs, ICaptureField
    {
        object ICaptureField.Tag { get { return Tag; } }
    }
}
