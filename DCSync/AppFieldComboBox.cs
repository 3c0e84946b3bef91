using System;
using System.ComponentModel; //Required for VisualStudios
using System.Windows.Forms;
using System.Collections.Generic; //Included to access List<>
using VALBERIO.Dashboard;

internal sealed class AppFieldComboBox : ComboBox
{
    /// <summary>
    /// Kept in the same order as Items, so a selected index also indexes this list; both are filled
    /// and cleared together.
    /// </summary>
    private List<AppFieldInfo> _BindingSource;
    public AppFieldComboBox()
        : base()
    {
    }

    public void ClearFields()
    {
        this.Items.Clear();
        if( _BindingSource != null )
            _BindingSource.Clear();
    }

    internal void LoadFields(List<AppFieldInfo> pBindingSource)
    {
        if (_BindingSource == null)
            _BindingSource = new List<AppFieldInfo>();
        else
            _BindingSource.Clear();

        this.Items.Clear();
        // A null list leaves the box empty.
        if (pBindingSource != null)
        {
            AppFieldInfo aNachCriteriaField = null;

            // There are some conditions when an element should appear in the Column List box.
            // 1.Element Control Type is TextBox, ComboBox, CheckBox or Numeric
            // 2.Element's AllowedInput is not NoInput.
            // For those who comply, add them to the the List and display their DisplayNames to the box.
            for (int i = 0; i < pBindingSource.Count; i++)
            {
                aNachCriteriaField = pBindingSource[i];
                if (aNachCriteriaField.CntrlType == ControlType.TextBox ||
                    aNachCriteriaField.CntrlType == ControlType.ComboBox ||
                    aNachCriteriaField.CntrlType == ControlType.CheckBox ||
                    aNachCriteriaField.CntrlType == ControlType.Numeric)
                {
                    if (aNachCriteriaField.AllowedInput != AllowedInputType.NoInput)
                    {
                        _BindingSource.Add(aNachCriteriaField);
                        Items.Add(aNachCriteriaField.DisplayName);
                        // The field just added is last, at Items.Count - 1; with several
                        // expression defaults, the last one stays selected.
                        if (aNachCriteriaField.DefaultValType == DefaultValType.Expression)
                            SelectedIndex = (Items.Count - 1);
                    }
                }
            }
        }
    }

    internal AppFieldInfo GetSelectedField()
    {
        // SelectedIndex is -1 when nothing is chosen or the items were cleared.
        if (SelectedIndex >= 0)
            return _BindingSource[SelectedIndex];
        return null;
    }
}
