// Stand-in for the ObjectListView library (namespace BrightIdeasSoftware), which no package
// registry here serves. Written from this program's calls alone: a ListView that shows one model
// object a row, with only the members that WhereIsMyData and its BrightIdeasSoftware files use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        private List<OLVColumn> allColumns = new List<OLVColumn>();
        /// <summary>
        /// The model object of each row, in display order.
        /// </summary>
        protected List<object> rowObjects = new List<object>();

        public List<OLVColumn> AllColumns
        {
            get { return allColumns; }
        }

        public object SelectedObject
        {
            get { return SelectedIndices.Count == 0 ? null : rowObjects[SelectedIndices[0]]; }
        }

        public OLVListItem SelectedItem
        {
            get { return SelectedIndices.Count == 0 ? null : (OLVListItem)Items[SelectedIndices[0]]; }
            set
            {
                SelectedIndices.Clear();
                if (value != null) SelectedIndices.Add(value.Index);
            }
        }

        public virtual void SetObjects(IEnumerable objects)
        {
            rowObjects = ToList(objects);
            BuildList();
        }

        protected static List<object> ToList(IEnumerable objects)
        {
            List<object> list = new List<object>();
            if (objects != null)
                foreach (object o in objects) list.Add(o);
            return list;
        }

        public int GetItemCount()
        {
            return rowObjects.Count;
        }

        public object GetModelObject(int index)
        {
            return rowObjects[index];
        }

        /// <summary>
        /// Shows rowObjects: in virtual mode the rows are made when the list asks for them.
        /// </summary>
        protected void BuildList()
        {
            SelectedIndices.Clear();
            if (VirtualMode)
            {
                VirtualListSize = rowObjects.Count;
                Invalidate();
                return;
            }
            BeginUpdate();
            Items.Clear();
            for (int i = 0; i < rowObjects.Count; i++) Items.Add(MakeItem(i));
            EndUpdate();
        }

        protected OLVListItem MakeItem(int index)
        {
            object model = rowObjects[index];
            OLVListItem item = new OLVListItem();
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = (OLVColumn)Columns[i];
                if (i > 0)
                {
                    item.SubItems.Add(column.GetStringValue(model));
                    continue;
                }
                item.Text = column.GetStringValue(model);
                if (column.ImageGetter != null) item.ImageKey = Convert.ToString(column.ImageGetter(model));
            }
            return item;
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            e.Item = MakeItem(e.ItemIndex);
            base.OnRetrieveVirtualItem(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A column that FillsFreeSpace takes the width that the other columns leave.
            OLVColumn filler = null;
            int free = ClientSize.Width;
            foreach (OLVColumn column in Columns)
            {
                if (column.FillsFreeSpace) filler = column;
                else free -= column.Width;
            }
            if (filler != null && free > 0) filler.Width = free;
        }

        public void BeginInit() { }

        public void EndInit() { }
    }

    /// <summary>
    /// The row of one model object.
    /// </summary>
    public class OLVListItem : ListViewItem
    {
    }

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public Func<object, object> AspectGetter { get; set; }
        public Func<object, string> AspectToStringConverter { get; set; }
        /// <summary>
        /// Gives the key, in the list's SmallImageList, of a row's image.
        /// </summary>
        public Func<object, object> ImageGetter { get; set; }
        public bool FillsFreeSpace { get; set; }
        public HorizontalAlignment HeaderTextAlign { get; set; }

        /// <summary>
        /// The AspectGetter's value, else that of the property or public field named AspectName.
        /// </summary>
        private object GetValue(object model)
        {
            if (AspectGetter != null) return AspectGetter(model);
            if (model == null || string.IsNullOrEmpty(AspectName)) return null;
            PropertyInfo property = model.GetType().GetProperty(AspectName);
            if (property != null) return property.GetValue(model, null);
            FieldInfo field = model.GetType().GetField(AspectName);
            return field == null ? null : field.GetValue(model);
        }

        public string GetStringValue(object model)
        {
            object value = GetValue(model);
            if (AspectToStringConverter != null) return AspectToStringConverter(value);
            return value == null ? "" : value.ToString();
        }
    }

    public interface IDragSource
    {
        object StartDrag(ObjectListView olv, MouseButtons button, OLVListItem item);
        DragDropEffects GetAllowedEffects(Object data);
        void EndDrag(Object dragObject, DragDropEffects effect);
    }

    /// <summary>
    /// An item of a ComboBox cell editor: the value is Key, the text shown is the description.
    /// </summary>
    public class ComboBoxItem
    {
        private object key;
        private string description;

        public ComboBoxItem(object key, string description)
        {
            this.key = key;
            this.description = description;
        }

        public object Key
        {
            get { return key; }
        }

        public override string ToString()
        {
            return description;
        }
    }
}
