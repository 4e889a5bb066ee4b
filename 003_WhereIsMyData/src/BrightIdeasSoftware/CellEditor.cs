/*
 * Supplies small editing controls for cells: two drop-down lists, one filled with the values of an
 * enum type and one with false and true, a checkbox that exposes its three check states as a
 * nullable bool, and a numeric spinner that reads and writes doubles. The classes do not depend on
 * one another. Both list editors build an ArrayList of choices and assign it as the DataSource.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    internal class EnumCellEditor : ComboBox
    {
        public EnumCellEditor(Type type)
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // With DropDownList style the user can only pick an existing entry, and ValueMember
            // points the selected value at each item's Key member rather than its display text.
            this.ValueMember = "Key";
            ArrayList values = new ArrayList();
            // Each value from Enum.GetValues becomes one entry, shown under the name that
            // Enum.GetName returns for it.
            foreach (object value in Enum.GetValues(type)) {
                values.Add(new ComboBoxItem(value, Enum.GetName(type, value)));
            }
            this.DataSource = values;
        }
    }

    internal class BooleanCellEditor : ComboBox
    {
        public BooleanCellEditor()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ValueMember = "Key";
            ArrayList values = new ArrayList();
            // Boxed false is added first, so index 0 is False and index 1 is True.
            values.Add(new ComboBoxItem((Boolean)false, "False"));
            values.Add(new ComboBoxItem((Boolean)true, "True"));
            this.DataSource = values;
        }
    }

    internal class BooleanCellEditor2 : CheckBox
    {
        public BooleanCellEditor2()
        {
        }

        /// <summary>
        ///  The object value of the checkbox is essentially tri-state. It can be null, indicating 
        ///  the third (indeterminate) state.
        /// </summary>
        /// <remarks>Thisa is the same as <see cref="CheckBox.CheckState"/> except uses nulls instead of indeterminate</remarks>
        public Nullable<Boolean> Value
        {
            get
            {
                // Checked maps to true and Indeterminate to null; Unchecked, the only remaining
                // state, falls to the default branch and returns false.
                switch (this.CheckState) {
                    case CheckState.Checked:
                        return true;
                    case CheckState.Indeterminate:
                        return null;
                    default:
                        return false;
                }
            }
            set
            {
                if (value == null)
                    this.CheckState = CheckState.Indeterminate;
                else
                    this.CheckState = ((bool)value) ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        public System.Windows.Forms.HorizontalAlignment TextAlign
        {
            get { 
                // Only the three middle-row alignments map back directly; any other CheckAlign,
                // such as TopRight, reads as Left.
                switch (this.CheckAlign) {
                    case ContentAlignment.MiddleCenter:
                        return System.Windows.Forms.HorizontalAlignment.Center;
                    case ContentAlignment.MiddleLeft:
                        return System.Windows.Forms.HorizontalAlignment.Left;
                    case ContentAlignment.MiddleRight:
                        return System.Windows.Forms.HorizontalAlignment.Right;
                    default:
                        return System.Windows.Forms.HorizontalAlignment.Left;
                }
            }
            set
            {
                // Each HorizontalAlignment member sets the matching middle-row CheckAlign, so the
                // box always ends up vertically centred.
                switch (value) {
                    case System.Windows.Forms.HorizontalAlignment.Left:
                        this.CheckAlign = ContentAlignment.MiddleLeft;
                        break;
                    case System.Windows.Forms.HorizontalAlignment.Center:
                        this.CheckAlign = ContentAlignment.MiddleCenter;
                        break;
                    case System.Windows.Forms.HorizontalAlignment.Right:
                        this.CheckAlign = ContentAlignment.MiddleRight;
                        break;
                }
            }
        }
    }

    internal class FloatCellEditor : NumericUpDown
    {
        public FloatCellEditor()
        {
            // Two decimal places and a range of plus or minus 9,999,999 bound what the spinner
            // accepts.
            this.DecimalPlaces = 2;
            this.Minimum = new decimal(-9999999);
            this.Maximum = new decimal(9999999);
        }

        public Double Value
        {
            // Converts between the base decimal and double; a double outside Minimum..Maximum
            // fails when it is assigned to the base Value.
            get { return Convert.ToDouble(base.Value); }
            set { base.Value = Convert.ToDecimal(value); }
        }
    }
}
