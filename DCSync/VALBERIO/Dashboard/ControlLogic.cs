/*
 * Holds the shared state of the capture-form controller and the actions built on it: startup,
 * focus movement, saving and resetting rows, barcode entry, the three on-screen buttons and the
 * caption. Start must run after AppInfo is set. It configures every control, sorts the field
 * lists, focuses the first focus field and starts the timestamp timer, and later calls rely on
 * those lists. focusIndex ties the key and barcode methods to focusFields, and mode decides what
 * Enter, Escape and the buttons do. Button presses pass through Delay in two halves: a Down that
 * records the button and an Up that validates, draws and resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALBERIO.Dashboard
{
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;
    using VALBERIO.Common;
    using VALBERIO.DashUI;
    using VALBERIO.Dashboard.ext;
    public sealed partial class ControlLogic : IDisposable
    {
        /// <summary>
        /// Sorted by Tag in SetButtons. Indexes 0 to 2 are read directly by DBAddRow,
        /// UpdateRecordCount and the press handlers.
        /// </summary>
        private List<IAMLButton> btns = new List<IAMLButton>();
        /// <summary>
        /// Fields whose values DBAddRow passes to the data handler, ordered by CaptureOrder.
        /// </summary>
        private List<ICaptureField> capFields = new List<ICaptureField>();
        private bool disposed;
        /// <summary>
        /// Fields reached by arrows and Enter, ordered by DisplayOrder. Each field's FocusIndex
        /// equals its position in the list.
        /// </summary>
        private List<IFocusField> focusFields = new List<IFocusField>();
        /// <summary>
        /// Fields that resets include but navigation skips.
        /// </summary>
        private List<ICaptureField> hiddenFields = new List<ICaptureField>();
        /// <summary>
        /// Index into focusFields of the last field that raised Field_GotFocus; -1 until Start finds
        /// at least one focus field, and reset to -1 on dispose.
        /// </summary>
        private int focusIndex = -1;
        /// <summary>
        /// Timestamp labels. It stays null until one is registered, and Timer does nothing while it
        /// is empty.
        /// </summary>
        private List<ILabelPlus> tsFields;
        private AppInfo appInfo;
        public AppLogic App;
        private ILabelEx captionLbl;
        private HideTabLogic hideTabLogic;
        private ICaptureField imgPath;
        /// <summary>
        /// Field whose trimmed text SetTitle shows in the caption.
        /// </summary>
        private ICaptureField formTitle;
        /// <summary>
        /// FriendlyName from appInfo, shown when there is no title text.
        /// </summary>
        private string titleOrig;
        private System.Threading.Timer timer;
        private AppMode mode = AppMode.Standard;
        private DataHandler dataHandler;
        private IDataGridEx grid;
        public ControlLogic()
        {
            dataHandler = new DataHandler();
        }
        public AppInfo AppInfo
        {
            get { return appInfo; }
            set { appInfo = value; }
        }
        public List<ICaptureField> CaptureFields
        {
            get { return capFields; }
        }
        /// <summary>
        /// Both this property and LastFocusedField return null until Start has focused a field, and
        /// again after disposal.
        /// </summary>
        public FieldInfo LastFocusedFieldInfo
        {
            get 
            {
                return focusIndex < 0 ? null : focusFields[focusIndex].Tag as FieldInfo;
            }
        }
        public IFocusField LastFocusedField
        {
            get
            {
                return focusIndex < 0 ? null : focusFields[focusIndex];
            }
        }
        public DataHandler DataHandler
        {
            get { return dataHandler; }
        }
        public IDataGridEx Grid
        {
            get { return grid; }
        }
        public AppMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        /// <summary>
        /// The finalizer and Dispose share DisposeStepsControlLogic. Dispose then suppresses
        /// finalization so the steps do not run a second time.
        /// </summary>
        ~ControlLogic()
        {
            DisposeStepsControlLogic();
        }
        public void Dispose()
        {
            if (!disposed)
            {
                DisposeStepsControlLogic();
                GC.SuppressFinalize(this);        
                disposed = true;
            }
        }
        /// <summary>
        /// Stops the timestamp timer and sets focusIndex back to -1. It then cleans up the data
        /// handler, ignoring any exception it throws.
        /// </summary>
        private void DisposeStepsControlLogic()
        {
            Timer(false);
            focusIndex = -1;
            try
            {
                dataHandler.Cleanup();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Starts without creating a HideTabLogic and without wiring button events.
        /// </summary>
        public bool Start(IAppView app)
        {
            return Start(app, false, false);
        }
        /// <summary>
        /// Without AppInfo, shows a message and returns false. With generateFields, a HideTabLogic
        /// is created once, and a second such call throws. All controls are configured, buttons
        /// arranged and lists sorted before any control is made visible. FocusIndex values are
        /// therefore set before the first field is focused.
        /// </summary>
        public bool Start(IAppView app, bool generateFields, bool handleBtnEvents)
        {
            if (appInfo == null)
            {
                Dashboard.ShowMessage("The Control Logic layer object has not been assigned an App info object.");
                return false;
            }
            if (generateFields)
            {
                if (hideTabLogic == null)
                {
                    hideTabLogic = new HideTabLogic(this);
                    hideTabLogic.SetHideTabLogic(app, appInfo);
                }
                else
                {
                    throw new Exception("HideTabLogic was already generated.");
                }
            }
            mode = AppMode.Standard;
            var ctrls = CntlHelp.GetIControls(app);
            int lastAdded = 0;
            foreach (var c in ctrls)
            {
                if (lastAdded++ > 6)
                {
                    lastAdded = 0;
                }
                if (c is IPanelEx)
                {
                    lastAdded = 0;
                }
                SetCntrlProperties(c, app);
            }
            SetButtons(handleBtnEvents);
            // Hidden fields and sorting are set up only when field definitions exist.
            if (appInfo.Fields7.Count != 0)
            {
                HiddenFieldsSetup();
                CreateListsOfCaptureAndFocusFields();
            }

            foreach (var c in ctrls)
            {
                c.Visible = true;
            }
            if (focusFields.Count > 0)
            {
                focusIndex = 0;
                focusFields[0].Focus();
            }
            // Buttons and arrow keys are taken 200 ms after the app has started.
            Delay.End();
            Timer(true);
            return true;
        }
        /// <summary>
        /// Does nothing while focusIndex is -1. Otherwise FocusFirstTextBox is queued on the
        /// field's thread through BeginInvoke.
        /// </summary>
        public void SetFocusField()
        {
            if (focusIndex != -1)
            {
                focusFields[focusIndex].BeginInvoke(new Action(FocusFirstTextBox));
            }
        }
        /// <summary>
        /// Refreshes the first button's count whether or not the add worked.
        /// </summary>
        public bool DBAddRow()
        {
            bool worked = dataHandler.DBAddRow(capFields);
            btns[0].SetCountData(dataHandler.RecordCount);
            return worked;
        }
        /// <summary>
        /// Standard mode shows the total count. View mode shows the selected record out of the
        /// total. Edit mode leaves the button unchanged.
        /// </summary>
        public void UpdateRecordCount()
        {
            if (mode == AppMode.Standard)
            {
                btns[0].SetCountData(dataHandler.RecordCount);
                btns[0].DrawCount();
            }
            else if (mode == AppMode.View)
            {
                btns[0].SetCountData(dataHandler.SelectedRecord, dataHandler.RecordCount);
                btns[0].DrawCount();
            }
        }
        /// <summary>
        /// Unlocks read-only text boxes, resets every field, then focuses the first field whose
        /// Reset returned true, or field 0.
        /// </summary>
        public void ForceResetFields()
        {
            int index = ResetFieldsNoFocus(true);
            if (focusFields.Count == 0) return;
            // Focus() raises no GotFocus on a field that already has it, so Field_GotFocus is called
            // directly to keep focusIndex and the hide-tab page in step.
            if (focusFields[index].Focused)
            {
                Field_GotFocus(focusFields[index], null);
            }
            else
            {
                focusFields[index].Focus();
            }
        }
        /// <summary>
        /// Same as ForceResetFields except that read-only text boxes are not unlocked before their
        /// Reset.
        /// </summary>
        public void ResetFields()
        {
            int index = ResetFieldsNoFocus(false);
            if (focusFields.Count == 0) return;
            if (focusFields[index].Focused)
            {
                Field_GotFocus(focusFields[index], null);
            }
            else
            {
                focusFields[index].Focus();
            }
        }
        /// <summary>
        /// Resets every focus and hidden field. Returns the index of the first focus field whose
        /// Reset returned true. For example, if Reset returns false, true, true for fields 0 to 2,
        /// the result is 1. With forceReset, read-only text boxes are unlocked first.
        /// </summary>
        public int ResetFieldsNoFocus(bool forceReset)
        {
            int lowestResetFocus = -1;
            for (int i = 0; i < focusFields.Count; i++)
            {
                IFocusField ff = focusFields[i];
                if (forceReset)
                {
                    ITextBoxPlus tbx = ff as ITextBoxPlus;
                    if (tbx != null && tbx.ReadOnly)
                    {
                        tbx.LockField(false);
                    }
                }
                if (ff.Reset() && lowestResetFocus == -1)
                {
                    lowestResetFocus = i;
                }
            }
            foreach (ICaptureField cap in hiddenFields)
            {
                cap.Reset();
            }
            // -1 (nothing reset) and 0 both map to 0, so callers get a valid index into a non-empty
            // focusFields; with no focus fields there is nothing to focus.
            if (lowestResetFocus <= 0)
            {
                return 0;
            }
            else
            {
                return lowestResetFocus;
            }
        }
        /// <summary>
        /// Returns true only for Enter in Standard mode, which tells the caller to move on or save.
        /// In Edit mode, Enter moves focus forward and wraps from the last field to the first. In
        /// View mode, it presses and releases the third button. Escape in any mode, and Backspace
        /// in View mode, press and release the second button. The 10 ms sleep separates the down
        /// and up halves.
        /// </summary>
        public bool KeyPressed_ReturnTrueIfReady(char key)
        {
            if (key == (char)Key.Enter)
            {
                if (mode == AppMode.Standard)
                {
                    return true;
                }
                if (mode == AppMode.Edit)
                {
                    if (focusIndex < focusFields.Count - 1)
                    {
                        focusFields[focusIndex + 1].Focus();
                    }
                    else
                    {
                        focusFields[0].Focus();
                    }  
                }
                else if (mode == AppMode.View)
                {
                    VALBERIOBtn3Down();
                    Thread.Sleep(10);
                    VALBERIOBtn3Up();
                }
                else
                {
                    throw new Exception("ControlLogic.KeyPressed() does not apply to AppMode.None.");
                }
            }
            else if(key == (char)Key.Escape || (key == (char)Key.Back &&  mode == AppMode.View))
            {
                VALBERIOBtn2Down();
                Thread.Sleep(10);
                VALBERIOBtn2Up();
            }
            return false;
        }
        /// <summary>
        /// Only an unlocked text box whose field allows scanner input accepts a barcode. Format
        /// fields check it against the mask. Other fields need a length from MinLength to MaxLength
        /// inclusive and only allowed characters. For example, MinLength 4 and MaxLength 8 accept
        /// "12345" but not "123".
        /// </summary>
        public bool BarcodeIsValid(ITextBoxPlus tbx, string barcode)
        {
            var fi = tbx.Tag as FieldInfo;
            if (((fi.AllowedInput & AllowedInputType.Scanner) == AllowedInputType.Scanner) && tbx.Unlocked())
            {
                if (fi.AllowedChars == AllowedCharType.Format)
                {
                    if (FieldInfo.IsAllowableFormat(fi.AllowedChars_Str, barcode))
                    {
                        return true;
                    }
                }
                else if (barcode.Length >= fi.MinLength && barcode.Length <= fi.MaxLength)
                {
                    return HelperMethods.IsLegalString(fi.AllowedChars, barcode);
                }
            }
            return false;
        }
        /// <summary>
        /// A field that is not a text box never takes a barcode.
        /// </summary>
        public bool SetBarcode(IFocusField field, string barcode)
        {
            var tbx = field as ITextBoxPlus;
            return tbx != null && SetBarcode(tbx, barcode);
        }
        public bool SetBarcode(ITextBoxPlus tbx, string barcode)
        {
            if (BarcodeIsValid(tbx, barcode))
            {
                tbx.Text = barcode;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The caret moves to the end and focus is restored even when the barcode was rejected.
        /// </summary>
        public bool SetBarcodeToFocusField(string barcode)
        {
            bool ret = false;
            if (focusIndex >= 0)
            {
                var tbx = focusFields[focusIndex] as ITextBoxPlus;
                if (tbx != null)
                {
                    ret = SetBarcode(tbx, barcode);
                    tbx.SelectionStart = tbx.Text.Length;
                    if (!tbx.Focused)
                    {
                        tbx.Focus();
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the current field if it is a text box. Otherwise focusIndex advances by one and
        /// that field is focused; it is returned only if it is a text box. Returns null before
        /// Start sets focusIndex, or when the current non-text field is the last one.
        /// </summary>
        public ITextBoxPlus GetFocusedTextBoxElseNextField()
        {
            ITextBoxPlus tbx = null;
            if (focusIndex >= 0)
            {
                tbx = focusFields[focusIndex] as ITextBoxPlus;
                if (tbx == null && focusIndex + 1 < focusFields.Count)
                {
                    focusIndex++;
                    var ff = focusFields[focusIndex];
                    ff.Focus();
                    tbx = ff as ITextBoxPlus;
                }
            }
            return tbx;
        }
        public bool FocusOnNextField()
        {
            return FocusOnNextField(focusIndex);
        }
        /// <summary>
        /// Two passes choose the target. The first takes the next unlocked field after
        /// afterFocusIndex. The second starts from field 0 and takes the first text box whose
        /// trimmed text is shorter than MinLength, or a group box whose NeedData returns true. A
        /// false result means neither pass found a field, and callers then save the row.
        /// </summary>
        public bool FocusOnNextField(int afterFocusIndex)
        {
            IFocusField next = null;
            for (int i = afterFocusIndex + 1; i < focusFields.Count && next == null; i++)
            {
                if (focusFields[i].Unlocked())
                {
                    next = focusFields[i];
                }
            }
            for (int i = 0; i < focusFields.Count && next == null; i++)
            {
                IFocusField ff = focusFields[i];
                ITextBoxPlus tbx = ff as ITextBoxPlus;
                if (tbx != null)
                {
                    if ((tbx.Tag as FieldInfo).MinLength > tbx.Text.Trim().Length)
                    {
                        next = ff;
                    }
                    continue;
                }
                IRBtnGroupBox rBtnGroup = ff as IRBtnGroupBox;
                if (rBtnGroup != null && rBtnGroup.NeedData())
                {
                    next = ff;
                }
            }
            if (next == null)
            {
                return false;
            }
            next.Focus();
            ITextBoxPlus nextTbx = next as ITextBoxPlus;
            if (nextTbx != null)
            {
                nextTbx.SelectAll();
            }
            return true;
        }
        /// <summary>
        /// Records the pressed button unless Delay.Yes is still blocking input. The matching Up
        /// handler checks it through Delay.Invalid.
        /// </summary>
        public void VALBERIOBtn1Down()
        {
            if (Delay.Yes)
            {
                return;
            }
            Delay.Btn = 1;
        }
        public void VALBERIOBtn2Down()
        {
            if (Delay.Yes)
            {
                return;
            }
            Delay.Btn = 2;
        }
        public void VALBERIOBtn3Down()
        {
            if (Delay.Yes)
            {
                return;
            }
            Delay.Btn = 3;
        }
        /// <summary>
        /// Rejects the release when Delay.Invalid(1) says so. Otherwise draws the button pressed
        /// and calls GHelper.DoEvents before the action.
        /// </summary>
        public bool VALBERIOBtn1ValidateOnly()
        {
            if (Delay.Invalid(1))
            {
                return false;
            }
            btns[0].BtnDown();
            GHelper.DoEvents();
            return true;
        }
        /// <summary>
        /// Draws the button released and ends the Delay state so the next press is accepted.
        /// </summary>
        public void VALBERIOBtn1ResetOnly()
        {
            btns[0].BtnUp();
            Delay.End();
        }
        public bool VALBERIOBtn1ActionOnly()
        {
            return true;
        }
        /// <summary>
        /// Validate, act, reset. Nothing is reset when validation fails.
        /// </summary>
        public void VALBERIOBtn1Up()
        {
            if (VALBERIOBtn1ValidateOnly() && VALBERIOBtn1ActionOnly())
            {
                VALBERIOBtn1ResetOnly();
            }
        }
        public bool VALBERIOBtn2ValidateOnly()
        {
            if (Delay.Invalid(2))
            {
                return false;
            }
            btns[1].BtnDown();
            GHelper.DoEvents();
            return true;
        }
        public void VALBERIOBtn2ResetOnly()
        {
            btns[1].BtnUp();
            Delay.End();
        }
        public bool VALBERIOBtn2ActionOnly()
        {
            return true;
        }
        /// <summary>
        /// Returns whether validation accepted the release.
        /// </summary>
        public bool VALBERIOBtn2Up()
        {
            if (VALBERIOBtn2ValidateOnly())
            {
                if (VALBERIOBtn2ActionOnly())
                {
                    VALBERIOBtn2ResetOnly();
                }
                return true;
            }
            return false;
        }
        public bool VALBERIOBtn3ValidateOnly()
        {
            if (Delay.Invalid(3))
            {
                return false;
            }
            btns[2].BtnDown();
            GHelper.DoEvents();
            return true;
        }
        public void VALBERIOBtn3ResetOnly()
        {
            btns[2].BtnUp();
            Delay.End();
        }
        public void VALBERIOBtn3ActionOnly()
        {
            
        }
        /// <summary>
        /// The reset runs whenever validation succeeds, because the action has no result.
        /// </summary>
        public bool VALBERIOBtn3Up()
        {
            if (VALBERIOBtn3ValidateOnly())
            {
                VALBERIOBtn3ActionOnly();
                VALBERIOBtn3ResetOnly();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shows the trimmed text of the title field as the caption. Falls back to FriendlyName
        /// when there is no title field or its text is blank.
        /// </summary>
        public void SetTitle()
        {
            if (formTitle != null)
            {
                string txt = formTitle.Text.Trim();
                if (txt != String.Empty)
                {
                    captionLbl.Text = txt;   
                }
                else
                {
                    captionLbl.Text = titleOrig; 
                }
            }
            else
            {
                captionLbl.Text = titleOrig;  
            }
        }
        /// <summary>
        /// Puts any status text in the caption; SetTitle() puts the normal title back.
        /// </summary>
        public void SetTitle(string status)
        {
            captionLbl.Text = status;
        }
        /// <summary>
        /// Labels the buttons for the current mode. In Standard, the first shows the record count
        /// when connected, and the third offers View only with grid view. View shows the selected
        /// record with Back and Edit. Edit turns the first button into Save, with Back and Delete.
        /// Any other mode throws. Captions go through Localize, and '&amp;' marks the WinForms
        /// mnemonic key.
        /// </summary>
        public void SetVALBERIOButtons()
        {
            if (btns.Count < 3)
            {
                return;
            }
            switch (mode)
            {
                case AppMode.Standard:
                    if (dataHandler.IsConnected)
                    {
                        btns[0].CountMode = true;
                        btns[0].SetCountData(dataHandler.RecordCount);
                        if (dataHandler.UsingGridView)
                        {
                            btns[2].Text = "&View".Localize();
                        }
                    }
                    btns[1].Text = "&Clear".Localize();
                    break;
                case AppMode.View:
                    btns[0].CountMode = true;
                    btns[0].SetCountData(dataHandler.SelectedRecord, dataHandler.RecordCount);
                    btns[1].Text = "&Back".Localize();
                    btns[2].Text = "&Edit".Localize();
                    break;
                case AppMode.Edit:
                    btns[0].CountMode = false;
                    btns[0].Text = "&Save".Localize();
                    btns[1].Text = "&Back".Localize();
                    btns[2].Text = "&Delete".Localize();
                    break;
                default:
                    throw new Exception("ControlLogic.KeyPressed() does not apply to AppMode.None.");
                    
            } 
        }
    }
}
