using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// AutoCompleteCellEditor is a text box cell editor with autocompletion.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class AutoCompleteCellEditor : ComboBox
    {
        /// <summary>
        /// Autocomplete on the data in the given column.
        /// Only the first 1000 items will be considered for this AutoCompletion. 
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="column"></param>
        public AutoCompleteCellEditor(ObjectListView lv, OLVColumn column)
        {
            this.DropDownStyle = ComboBoxStyle.DropDown;

            // Include the existing values in the list
            Dictionary<string, bool> alreadyIncluded = new Dictionary<string, bool>();
            // Scans at most the first 1000 rows, and fewer rows just mean fewer suggestions. The
            // dictionary keeps each distinct string once.
            for (int i = 0; i < Math.Min(lv.GetItemCount(), 1000); i++) {
                string val = column.GetStringValue(lv.GetModelObject(i));
                if (!alreadyIncluded.ContainsKey(val)) {
                    this.Items.Add(val);
                    alreadyIncluded[val] = true;
                }
            }

            // Sorting is switched on after the list is filled. Append completes the typed text
            // inline from these list items.
            this.Sorted = true;
            this.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.AutoCompleteMode = AutoCompleteMode.Append;
        }
    }
}
