using System.Windows.Forms;

// Moved from VALBERIOSync.Interface.cs: nothing uses these delegates, and the types they name
// (aa, CntrlCaptureField, CntrlField) exist nowhere. Kept out of the build (see README.md).

internal delegate void AppHandler(aa app);

internal delegate void CaptureFieldMouseHandler(CntrlCaptureField field, MouseEventArgs e);

internal delegate void FieldMouseHandler(CntrlField field, MouseEventArgs e);

internal delegate void AppNotifier(aa app);
