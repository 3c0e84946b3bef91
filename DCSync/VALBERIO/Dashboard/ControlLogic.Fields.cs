/*
 * Binds the form's controls to the field definitions in appInfo.Fields7, then runs the keyboard,
 * button, lock-icon and timestamp behaviour for those fields. SetCntrlProperties sorts each
 * top-level control by interface: buttons go to btns, a grid goes to dataHandler, a caption tagged
 * "title" becomes captionLbl, and a panel passes its children to SetFieldCtrlProps.
 * SetFieldCtrlProps swaps each child's numeric Tag for its FieldInfo and fills the shared lists
 * focusFields, hiddenFields, capFields and tsFields. HiddenFieldsSetup adds fields that have no
 * control. CreateListsOfCaptureAndFocusFields must run after all of this: it sorts the lists and
 * assigns the FocusIndex values that Field_GotFocus, UpPressed and DownPressed use through
 * focusIndex.
 */
namespace VALBERIO.Dashboard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Forms;
    using VALBERIO.Common;
    using VALBERIO.DashUI;

    public sealed partial class ControlLogic
    {
        /// <summary>
        /// Records which focus field now has focus by copying its FocusIndex into focusIndex. A
        /// radio button reports its parent group box, so the group's index is stored rather than
        /// the button's own. When a HideTabLogic exists, it shows the page whose number is the Tag
        /// of the focused field's parent control.
        /// </summary>
        private void Field_GotFocus(object sender, EventArgs e)
        {
            if (sender is IFocusField || sender is IRadioButtonPlus)
            {
                IFocusField ff = sender as IFocusField;
                if (!(sender is ITextBoxPlus))
                {
                    if (sender is IRadioButtonPlus rbp)
                    {
                        ff = CntlHelp.GetParent(rbp) as IFocusField;
                    }
                    else if (sender is IRBtnGroupBox rbgb)
                    {
                        // When NeedData returns true, entering the group box checks its first
                        // radio button.
                        if (rbgb.NeedData())
                        {
                            rbgb.RBtns[0].Checked = true;
                        }
                    }
                }
                focusIndex = ff.FocusIndex;
                if (hideTabLogic != null)
                {
                    hideTabLogic.SetHideTabPage((int)CntlHelp.GetParent(ff).Tag);
                }
            }
        }
        /// <summary>
        /// Handles the Up arrow in two presses. A text box that lacks focus, or whose caret is not
        /// at 0 with nothing selected, is first focused with the caret moved to the start. Only the
        /// next press moves to the nearest enabled focus field above. The key is ignored while
        /// Delay.Yes holds and in View mode.
        /// </summary>
        public void UpPressed()
        {
            if (Delay.Yes || mode == AppMode.View)
            {
                return;
            }
            // focusIndex stays -1 until Start focuses a field, so nothing moves before then.
            if (focusIndex >= 0)
            {
                IFocusField ff = focusFields[focusIndex];
                ITextBoxPlus tbx = ff as ITextBoxPlus;
                if (tbx != null)
                {
                    if (tbx.SelectionStart != 0 || tbx.SelectionLength != 0 || !tbx.Focused)
                    {
                        tbx.SelectionStart = 0;
                        tbx.SelectionLength = 0;
                        tbx.Focus();
                        return;
                    }
                }
                else if (ff is IRBtnGroupBox rBtnGrp)
                {
                    //wait for event to bubble up so we don't defeat the purpose by doing it
                    return;
                }
                // Walks back to the first enabled field. For example, with fields [A, B disabled,
                // C current], A gets focus and its text selected. A non-text field ends the search
                // once it has focus.
                for (int i = focusIndex - 1; i >= 0; i--)
                {
                    ff = focusFields[i];
                    if (ff.Enabled)
                    {
                        ff.Focus();
                        tbx = ff as ITextBoxPlus;
                        if (tbx == null)
                        {
                            break;
                        }
                        tbx.SelectAll();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of UpPressed. The first press focuses the current text box and selects all its
        /// text; a later press moves to the nearest enabled field below. Focus never moves past the
        /// last field.
        /// </summary>
        public void DownPressed()
        {
            if (Delay.Yes || mode == AppMode.View)
            {
                return;
            }
            if (focusIndex >= 0)
            {
                IFocusField ff = focusFields[focusIndex];
                ITextBoxPlus tbx = ff as ITextBoxPlus;
                if (tbx != null)
                {
                    // For example, with text "AB12", focus on the box and SelectionLength 4, this
                    // test fails and focus moves down. With SelectionLength 2, the whole text is
                    // selected instead.
                    if (tbx.SelectionLength != tbx.Text.Length || !tbx.Focused)
                    {
                        tbx.Focus();
                        tbx.SelectAll();
                        return;
                    }
                }
                else if (ff is IRBtnGroupBox rBtnGrp)
                {
                    //wait for event to bubble up so we don't defeat the purpose by doing it
                    return;
                }
                if (focusIndex < focusFields.Count - 1)
                {
                    for (int i = focusIndex + 1; i < focusFields.Count; i++)
                    {
                        ff = focusFields[i];
                        if (ff.Enabled)
                        {
                            ff.Focus();
                            tbx = ff as ITextBoxPlus;
                            if (tbx == null)
                            {
                                break;
                            }
                            tbx.SelectAll();
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Zero unless Start was called with generateFields, which creates the HideTabLogic.
        /// </summary>
        public int PageCount
        {
            get { return hideTabLogic == null ? 0 : hideTabLogic.TabPageCount; }
        }
        public void MoveToPage(int pageIndex)
        {
            if (hideTabLogic != null)
            {
                hideTabLogic.SetHideTabPage(pageIndex);
            }
        }
        public void Scanned(string barcode)
        {

        }
        /// <summary>
        /// KeyPressed_ReturnTrueIfReady returns true only for Enter in Standard mode. Focus then
        /// moves to the next unlocked or incomplete field. When there is none and the data handler
        /// is connected, the row is added and the form is cleared for the next record.
        /// </summary>
        public void KeyPressPreview(char c)
        {
            if (KeyPressed_ReturnTrueIfReady(c))
            {
                if(!FocusOnNextField())
                {
                    // ResetFields runs only when DBAddRow reports success, so a failed add leaves
                    // the entered values on screen.
                    if (dataHandler.IsConnected && DBAddRow())
                    {
                        ResetFields();
                    }
                }
            }
        }
        /// <summary>
        /// Wired to the first button in SetButtons. In Standard mode a double-click clears every
        /// field and also unlocks read-only text boxes.
        /// </summary>
        void HideGroupBox_DoubleClick(object sender, EventArgs e)
        {
            if (mode == AppMode.Standard)
            {
                ForceResetFields();
            }
        }
        /// <summary>
        /// Every top-level control loses its tab stop first. A button joins btns only when it has a
        /// Tag, because SetButtons sorts on it. A grid goes to dataHandler only when Fields7 is
        /// set. A caption label is used only when its Tag is "title".
        /// </summary>
        private void SetCntrlProperties(IControl control, IAppView vw)
        {
            control.TabStop = false;
            //IButton == VALBERIOButton 
            if (control is IAMLButton button)
            {
                if (button.Tag == null) return;
                btns.Add(button);
                button.SetBtnColors(appInfo.RGBMain, CEDraw.GetFontColor(appInfo.RGBMain), appInfo.RGBSelect);
                return;
            }
            else if (control is IDataGridEx grid)
            {
                if (appInfo.Fields7 == null) return;
                this.grid = grid;
                dataHandler.InitDataGrid(grid, appInfo, vw);
                grid.BringToFront();
                return;
            }
            //ILabelEx == Caption 
            else if (control is ILabelEx cap)
            {
                if (cap.Tag == null || cap.Tag.ToString() != "title") return;
                titleOrig = appInfo.FriendlyName;
                cap.Text = titleOrig;
                cap.BackColor = appInfo.RGBMain;
                cap.ForeColor = CEDraw.GetFontColor(appInfo.RGBMain);
                cap.Visible = true;
                captionLbl = cap;
            }
            if (control is IPanelEx panel)
            {
                // Lock icons are gathered in a first pass and start unlocked. In the second pass
                // each locking text box can then claim the icon whose Tag equals its DisplayOrder.
                if (appInfo.Fields7.Count == 0) return;
                var ctrls = CntlHelp.GetIControls(panel);
                List<IPictureBoxPlus> lockPbxs = new List<IPictureBoxPlus>();
                foreach (var c in ctrls)
                {
                    if (c is IPictureBoxPlus pbx)
                    {
                        pbx.Lock(false);
                        lockPbxs.Add(pbx);
                    }
                }
                foreach (var c in ctrls)
                {
                    SetFieldCtrlProps(c, panel, lockPbxs);
                }
            }
        }
        /// <summary>
        /// If button.Text is set to String.Empty (""), it is not used as a button
        /// </summary>
        private void SetButtons(bool addEvents)
        {
            // Fewer than three buttons leaves them all unwired. Sorting by numeric Tag turns Tags
            // "3", "1", "2" into the order 1, 2, 3. Only the first three are kept, so btns[0],
            // btns[1] and btns[2] have fixed roles in SetVALBERIOButtons and the press handlers.
            if (btns.Count < 3) return;
            btns = btns.OrderBy(b => Convert.ToInt32(b.Tag)).ToList();
            if (btns.Count > 3)
            {
                btns = new List<IAMLButton>() { btns[0], btns[1], btns[2] };
            }
            SetVALBERIOButtons();
            // The second button is wired every time. The first needs a connected data handler, and
            // the third also needs grid view. A button that gets no handler has its Text emptied.
            if (addEvents)
            {
                btns[1].Pressed = VALBERIOBtn2;
                if(this.DataHandler.IsConnected)
                {
                    btns[0].Pressed = VALBERIOBtn1;
                    if(this.DataHandler.UsingGridView)
                    {
                        btns[2].Pressed = VALBERIOBtn3;
                        btns[2].Click += View_Click;
                        btns[2].DoubleClick += View_DoubleClick;
                    }
                    else
                    {
                        btns[2].Text = String.Empty;
                    }
                }
                else
                {
                    btns[0].Text = String.Empty;
                    btns[2].Text = String.Empty;
                }
            }
            else if (!this.DataHandler.IsConnected)
            {
                btns[0].Text = String.Empty;
                btns[2].Text = String.Empty;
            }
            else if(!this.DataHandler.UsingGridView)
            {
                btns[2].Text = String.Empty;
            }
            // The reset double-click goes on the first button whether or not addEvents was set.
            btns[0].DoubleClick += HideGroupBox_DoubleClick;
        }
        private void View_DoubleClick(object sender, EventArgs e)
        {

        }

        private void View_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The child's Tag holds a 1-based field number, so Tag 3 selects appInfo.Fields7[2]. The
        /// Tag is then replaced by the FieldInfo itself, which the sorting, key, lock and barcode
        /// code reads back. Picture boxes return true untouched because the caller already
        /// collected them as lock icons. Untagged controls return false.
        /// </summary>
        private bool SetFieldCtrlProps(IControl control, IPanelEx panel, List<IPictureBoxPlus> lockPbxs)
        {
            if (control is IPictureBoxPlus)
            {
                return true;
            }
            if (control.Tag == null)
            {
                return false;
            }
            else
            {
                int fieldIndex = Convert.ToInt32(control.Tag) - 1;
                var fInfo = appInfo.Fields7[fieldIndex];
                //ILabelEx == Caption 
                if (control is ILabelEx cap)
                {
                    cap.Text = fInfo.DisplayName;
                    return true;
                }
                var cf = control as ICaptureField;
                // A Hidden default makes this control imgPath. A field flagged
                // GeneratesFormTitleChange becomes the source that SetTitle copies into the
                // caption.
                if (fInfo.DefaultValType == DefaultValType.Hidden)
                {
                    imgPath = cf;
                }
                if (fInfo.FlagsAreSet(FieldFlags.GeneratesFormTitleChange))
                {
                    formTitle = cf;
                }
                // Among on-screen controls, only fields with a non-zero CaptureOrder join
                // capFields, the list that DBAddRow sends to the data handler.
                if (fInfo.CaptureOrder != 0)
                {
                    capFields.Add(cf);
                }
                control.Tag = fInfo;
                if (control is ITextBoxPlus tbx)
                {
                    return Set_TextBox_Properties(tbx, fInfo, panel, lockPbxs);
                }
                else if (control is ILabelPlus lp)
                {
                    return Set_LabelPlus_Properties(lp, fInfo);
                }
                else if (control is ITextOnlyPlus tp)
                {
                    return Set_TextOnlyPlus_Properties(tp, fInfo);
                }
                else if (control is IRBtnGroupBox rbg)
                {
                    return Set_RBtnGroupBox_Properties(rbg, fInfo, panel);
                }
            }
            return false;
        }
        /// <summary>
        /// With a DateTimeLabel default, DefaultValue is a DateTime format string. The label joins
        /// tsFields so the timer keeps it current, and it shows the current time at once. Labels
        /// with FocusFieldFlag take part in navigation and report focus. All other labels go to
        /// hiddenFields, which resets include but navigation skips.
        /// </summary>
        private bool Set_LabelPlus_Properties(ILabelPlus label, FieldInfo fieldInfo)
        {
            if (fieldInfo.DefaultValType == DefaultValType.DateTimeLabel)
            {
                if (tsFields == null)
                {
                    tsFields = new List<ILabelPlus>();
                }
                tsFields.Add(label);
                label.Text = DateTime.Now.ToString(fieldInfo.DefaultValue);
            }
            if (fieldInfo.FlagsAreSet(FieldFlags.FocusFieldFlag))
            {
                //focuselse add to list for access when saving
                focusFields.Add(label);
                label.GotFocus += Field_GotFocus;
            }
            else
            {
                hiddenFields.Add(label);
            }
            // A hard-coded or Hidden default is shown as fixed text.
            if (fieldInfo.DefaultValType == DefaultValType.Hardcoded_Default || fieldInfo.DefaultValType == DefaultValType.Hidden)
            {
                label.Text = fieldInfo.DefaultValue;
            }
            
            return true;
        }
        /// <summary>
        /// Uses the same focus-or-hidden split and default text as Set_LabelPlus_Properties,
        /// without timestamp handling.
        /// </summary>
        private bool Set_TextOnlyPlus_Properties(ITextOnlyPlus label, FieldInfo fieldInfo)
        {
            
            if (fieldInfo.FlagsAreSet(FieldFlags.FocusFieldFlag))
            {
                //focuselse add to list for access when saving
                focusFields.Add(label);
                label.GotFocus += Field_GotFocus;
            }
            else
            {
                hiddenFields.Add(label);
            }
            if (fieldInfo.DefaultValType == DefaultValType.Hardcoded_Default || fieldInfo.DefaultValType == DefaultValType.Hidden)
            {
                label.Text = fieldInfo.DefaultValue;
            }
            
            return true;
        }
        /// <summary>
        /// DefaultValue holds pairs separated by '|': the text shown on a button, then the value it
        /// captures. For example, "Yes|Y|No|N" gives button 0 the text Yes capturing Y, and button
        /// 1 the text No capturing N. Capture values are assigned only when CaptureOrder is
        /// non-zero. With MinLength 0, the first button starts checked and the box Text takes the
        /// first value. The third argument is the enclosing panel, whose TabStop is set.
        /// </summary>
        private bool Set_RBtnGroupBox_Properties(IRBtnGroupBox box, FieldInfo fieldProps, IControl control)
        {
            control.TabStop = true;
            focusFields.Add(box);
            string[] delimited = fieldProps.DefaultValue.Split('|');
            int index = 0;
            for (int i = 0; i < box.RBtns.Length; i++)
            {
                if (fieldProps.CaptureOrder != 0)
                {
                    if (i == 0 && fieldProps.MinLength == 0)
                    {
                        box.Text = delimited[index + 1];
                    }
                    box.RBtns[i].CaptureValue = delimited[index + 1];
                }
                box.RBtns[i].Text = delimited[index];
                // Steps two entries forward to the next text/value pair.
                index += 2;
                if (i == 0 && fieldProps.MinLength == 0)
                {
                    box.RBtns[i].Checked = true;
                }
                box.RBtns[i].GotFocus += Field_GotFocus;
            }
            box.GotFocus += Field_GotFocus;
            return true;
        }
        /// <summary>
        /// Creates an in-memory field for each definition with ControlType.None. Its value is then
        /// captured and reset like an on-screen field. Timestamp fields keep their format in
        /// TSFormat, and HiddenLookup fields get their own type. Others may carry a hard-coded or
        /// Hidden default. Each field joins both capFields and hiddenFields whatever its
        /// CaptureOrder.
        /// </summary>
        private void HiddenFieldsSetup()
        {
            foreach (var fieldInfo in appInfo.Fields7)
            {
                if (fieldInfo.CntrlType == ControlType.None)
                {
                    HiddenFieldBase hf;
                    if (fieldInfo.DefaultValType == DefaultValType.DateTimeLabel)
                    {
                        hf = new HiddenTSField();
                        (hf as HiddenTSField).TSFormat = fieldInfo.DefaultValue;
                    }
                    else if(fieldInfo.DefaultValType == DefaultValType.HiddenLookup)
                    {
                        hf = new HiddenLookupField();
                    }
                    else
                    {
                        hf = new HiddenFieldBase();
                        if (fieldInfo.DefaultValType == DefaultValType.Hardcoded_Default || fieldInfo.DefaultValType == DefaultValType.Hidden)
                        {
                            hf.Text = fieldInfo.DefaultValue;
                        }
                    }
                    // Assigned after the panel controls were processed, so a hidden title field
                    // replaces any visible one set earlier.
                    if (fieldInfo.FlagsAreSet(FieldFlags.GeneratesFormTitleChange))
                    {
                        formTitle = hf;
                    }
                    hf.Tag = fieldInfo;
                    capFields.Add(hf);
                    hiddenFields.Add(hf);
                }
            
            }
        }
        /// <summary>
        /// Must run after every field is registered. focusFields and hiddenFields are ordered by
        /// DisplayOrder, and each focus field's FocusIndex is set to its new position so focusIndex
        /// and the list agree. capFields is ordered by CaptureOrder, the order DBAddRow receives it
        /// in.
        /// </summary>
        private void CreateListsOfCaptureAndFocusFields()
        {
            hiddenFields = hiddenFields.OrderBy(c => (c.Tag as FieldInfo).DisplayOrder).ToList();
            focusFields = focusFields.OrderBy(c => (c.Tag as FieldInfo).DisplayOrder).ToList();
            // For example, focus fields with DisplayOrder 5, 2 and 9 get FocusIndex 1, 0 and 2.
            for (int i = 0; i < focusFields.Count; i++)
            {
                focusFields[i].FocusIndex = i;
            }
            if (tsFields != null)
            {
                tsFields = tsFields.OrderBy(c => (c.Tag as FieldInfo).DisplayOrder).ToList();
            }
            capFields = capFields.OrderBy(c => (c.Tag as FieldInfo).CaptureOrder).ToList();
        }
        /// <summary>
        /// Movement over a control after a button-down clears Delay.Btn, so the release that
        /// follows a drag gets no action.
        /// </summary>
        public void CntrlMouseMove()
        {
            if (Delay.Btn == 0)
            {
                return;
            }
            Delay.Btn = 0;//stops dragging from continuing to go to next field
        }
        /// <summary>
        /// Wires the text box for focus tracking, key filtering through CheckAllowedChars and
        /// inline locking when focus leaves it. AllowedInput None disables the box, so arrow
        /// navigation skips it; otherwise a non-zero MaxLength is applied. The starting text is the
        /// hard-coded or Hidden default or, for Format fields, the mask text from GetAllowedFormat.
        /// TabStop is set on the control argument, which is the enclosing panel.
        /// </summary>
        private bool Set_TextBox_Properties(ITextBoxPlus tbx, FieldInfo fldInfo, IControl control, List<IPictureBoxPlus> lockPbxs)
        {
            control.TabStop = true;
            tbx.GotFocus += Field_GotFocus; 
            tbx.KeyPressAct = CheckAllowedChars;
            tbx.LostFocus += TextBox_LostFocus;
            if (fldInfo.AllowedInput == AllowedInputType.None)
            {
                tbx.Enabled = false;
            }
            else if (fldInfo.MaxLength != 0)
            {
                tbx.MaxLength = fldInfo.MaxLength;
            }
            if (fldInfo.DefaultValType == DefaultValType.Hardcoded_Default || fldInfo.DefaultValType == DefaultValType.Hidden)
            {
                tbx.Text = fldInfo.DefaultValue;
            }
            else if (fldInfo.AllowedChars == AllowedCharType.Format)
            {  
                tbx.Text = fldInfo.GetAllowedFormat();
            }
            // A locking field claims the first icon whose Tag equals its DisplayOrder and links to
            // it both ways. The icon is then removed from lockPbxs so no other field can claim it.
            if (fldInfo.LockType != LockType.None)
            {
                for (int i = 0; i < lockPbxs.Count; i++)
                {
                    var pbx = lockPbxs[i];
                    if (fldInfo.DisplayOrder == Convert.ToInt32(pbx.Tag))
                    {
                        pbx.MouseUpAct += pbx_Click;
                        pbx.TbxIndex = tbx;
                        pbx.Tag = fldInfo;
                        tbx.PbxIndex = pbx;
                        lockPbxs.RemoveAt(i);
                        break;
                    }
                }
            }
            focusFields.Add(tbx);
            return true;
        }

        /// <summary>
        /// For an InlineLocking field, leaving an editable box that holds at least MinLength
        /// characters locks it. LockTbxBtn may then move focus on or save the row.
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            var tbx = sender as ITextBoxPlus;
            var fieldInfo = tbx.Tag as FieldInfo;
            if (fieldInfo.LockType == LockType.InlineLocking)
            {
                if (fieldInfo.MinLength <= tbx.Text.Length && !tbx.ReadOnly)
                {
                    LockTbxBtn(tbx.PbxIndex, tbx, true);
                }
            }
        }
        /// <summary>
        /// Toggles the icon's text box: an editable box is locked and a read-only box is unlocked.
        /// </summary>
        private void pbx_Click(object sender, EventArgs e)
        {
            var pbx = sender as IPictureBoxPlus;
            var tbx = pbx.TbxIndex;
            LockTbxBtn(pbx, tbx, !tbx.ReadOnly);
        }
        /// <summary>
        /// Nothing happens when LockField returns false. After a lock, focus moves to the next
        /// unlocked or incomplete field. When there is none, the row is added and the form is
        /// cleared if the add succeeded. After an unlock, the box gets focus with its text
        /// selected.
        /// </summary>
        internal void LockTbxBtn(IPictureBoxPlus pbx, ITextBoxPlus tbx, bool lockTbx)
        {
            if (mode != AppMode.Standard)//Unlock on Pbx click can only be used in standard mode.
            {
                return;
            }
            if (!tbx.LockField(lockTbx))
            {
                return;
            }
            if (lockTbx)
            {
                if (!FocusOnNextField(tbx.FocusIndex))
                {
                    if (DBAddRow())
                    {
                        ResetFields();
                    }
                }
            }
            else
            {
                tbx.Focus();//forces the lower focus when it is needed
                tbx.SelectAll();//keeps focus on clicked box
            }
        }
        /// <summary>
        /// Key filter installed as KeyPressAct. Returning true means the key was handled or
        /// rejected here and must not reach the box; returning false lets the box insert it. Fields
        /// without keyboard input swallow every key.
        /// </summary>
        private bool CheckAllowedChars(ITextBoxPlus tbx, char c)
        {
            var fieldInfo = tbx.Tag as FieldInfo;
            if ((fieldInfo.AllowedInput & AllowedInputType.Keyboard) != AllowedInputType.Keyboard)
            {
                return true;
            }
            char keyPressed = c;
            // Enter and Escape are passed on untouched.
            if (keyPressed == (char)Key.Enter || keyPressed == (char)Key.Escape)
            {
                return false;
            }
            // Format fields are edited by hand in LockedChars, Backspace included, so the key
            // itself is always swallowed.
            if (fieldInfo.AllowedChars == AllowedCharType.Format)
            {
                LockedChars(fieldInfo.AllowedChars_Str, keyPressed, tbx);
                return true;
            }
            else if(keyPressed == (char)Key.Back)
            {
                return false;
            }
            if (!HelperMethods.IsLegalString(fieldInfo.AllowedChars, keyPressed.ToString()))
            {
                return true;
            }
            // A full box rejects the key unless a selection will be replaced. For example, with
            // MaxLength 5, text "ABCDE" and 2 characters selected, 5 - 2 = 3, which is below 5, so
            // the key is allowed.
            if (tbx.Text.Length - tbx.SelectionLength >= tbx.MaxLength)
            {
                return true;
            }
            if (fieldInfo.CharCase == CharCaseType.Upper)
            {
                keyPressed = Char.ToUpper(keyPressed);
            }
            else if (fieldInfo.CharCase == CharCaseType.Lower)
            {
                keyPressed = Char.ToLower(keyPressed);
            }
            // A case-changed character replaces the selection by hand and the original key is
            // swallowed. For example, with Upper, typing 'a' at caret 2 inserts 'A' at 2 and puts
            // the caret at 3.
            if (keyPressed != c)
            {
                int selectionStart = tbx.SelectionStart;
                tbx.Text = tbx.Text.Remove(selectionStart, tbx.SelectionLength).Insert(selectionStart, keyPressed.ToString());
                tbx.SelectionStart = selectionStart + 1;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Edits text laid out over a mask in which '#' marks a digit slot and every other
        /// character is fixed. Text positions line up with mask positions. Backspace over a '#'
        /// slot writes '0' into it and steps the caret back; over a fixed character it only steps
        /// the caret back.
        /// </summary>
        private void LockedChars(string mask, char key, ITextBoxPlus tbx)
        {
            if(mask == null)
            {
                return;
            }
            int start = tbx.SelectionStart;
            int index;
            if (key == (char)Key.Back)
            {
                if (start > 0)
                {
                    char c = mask[start - 1];
                    if (c != '#')
                    {
                        tbx.SelectionStart = start - 1;
                        return;
                    }
                    tbx.Text = tbx.Text.Remove(start - 1, 1).Insert(start - 1, "0");
                    tbx.SelectionStart = start - 1;
                }
                return;
            }
            if(mask.Length <= start)
            {
                return;
            }
            // Typing on a fixed character only jumps the caret to the next '#' slot, or to the
            // end, and drops the key.
            index = start;
            for ( ; index < mask.Length; index++)
            {
                if (mask[index] == '#')
                {
                    break;
                }
            }
            if (index > start )
            {
                tbx.SelectionStart = index;
                return;
            }
            if(!Char.IsDigit(key))
            {
                Dashboard.ShowMessage("Only numeric digits are allowed.");
                tbx.Focus();
                return;
            }
            // The digit overwrites the slot and the caret moves to the next '#' or to the end. For
            // example, mask "##-##", text "00-00", caret 1 and key '7' give "07-00" with the caret
            // at 3.
            tbx.Text = tbx.Text.Remove(index, 1).Insert(index, key.ToString());
            while((index = index + 1) < mask.Length)
            {
                if (mask[index] == '#')
                {
                    break;
                }
            }
            tbx.SelectionStart = index;
        }
        /// <summary>
        /// Does nothing when there are no timestamp labels. Timer(true) creates a one-second timer
        /// only when none exists. Any call that does not create one stops and disposes the existing
        /// timer.
        /// </summary>
        private void Timer(bool setup)
        {
            if (tsFields != null && tsFields.Count > 0)
            {
                if (setup && timer == null)
                {
                    timer = new System.Threading.Timer(TimerMethod, null, 1000, 1000);
                }
                else if(timer != null)
                {
                    EnableDisableTimer(false);
                    timer.Dispose();
                    timer = null;
                }
            }
        }
        /// <summary>
        /// Pauses or resumes the existing timer. -1 is Timeout.Infinite, which stops callbacks
        /// without disposing the timer.
        /// </summary>
        private void EnableDisableTimer(bool enable)
        {
            if (tsFields != null && tsFields.Count > 0)
            {
                if (enable)
                {
                    timer.Change(1000, 1000);
                }
                else
                {
                    timer.Change(-1, -1);
                }
            }
        }
        /// <summary>
        /// System.Threading.Timer calls back on a thread-pool thread, so this re-posts itself to
        /// the UI thread through the first timestamp label's BeginInvoke. Each label is reformatted
        /// with its own DefaultValue format and written only when the text differs. Any exception
        /// is swallowed, so a failure skips one tick.
        /// </summary>
        private void TimerMethod(Object state)
        {
            try
            {
                if(tsFields[0].InvokeRequired)
                {
                    tsFields[0].BeginInvoke(new Action(TimerMethodRun));
                    return;
                }
                DateTime dt = DateTime.Now;
                foreach (var tsField in tsFields)
                {
                    string format = (tsField.Tag as FieldInfo).DefaultValue;
                    string ts = dt.ToString(format);
                    if (ts != tsField.Text)
                    {
                        tsField.Text = ts;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Parameterless wrapper so TimerMethod can be posted as an Action.
        /// </summary>
        private void TimerMethodRun()
        {
            TimerMethod(null);
        }
        /// <summary>
        /// Queued by SetFocusField to refocus the current field after pending messages.
        /// </summary>
        private void FocusFirstTextBox()
        {
            focusFields[focusIndex].Focus();
        }
        /// <summary>
        /// Press callbacks for the three buttons: down=true goes to the Down handler, which records
        /// the button, and down=false goes to the Up handler, which validates, acts and resets.
        /// </summary>
        private void VALBERIOBtn1(bool down)
        {
            if (down)
            {
                VALBERIOBtn1Down();
            }
            else
            {
                VALBERIOBtn1Up();
            }
        }
        private void VALBERIOBtn2(bool down)
        {
            if (down)
            {
                VALBERIOBtn2Down();
            }
            else
            {
                VALBERIOBtn2Up();
            }
        }
        private void VALBERIOBtn3(bool down)
        {
            if (down)
            {
                VALBERIOBtn3Down();
            }
            else
            {
                VALBERIOBtn3Up();
            }
        }
    }
}
