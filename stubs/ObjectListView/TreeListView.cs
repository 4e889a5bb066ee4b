// Stand-in for the TreeListView of the ObjectListView library, which no package registry here
// serves: an ObjectListView whose rows are the roots and, under each expanded row, its children,
// indented. A click on a row's expand mark, or the Right and Left keys, expand and collapse it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class TreeListView : ObjectListView
    {
        private const int indent = 16;
        private List<object> roots = new List<object>();
        private List<int> levels = new List<int>();
        private HashSet<object> expanded = new HashSet<object>();

        public TreeListView()
        {
            // A click anywhere on a row selects it, not only on the name that Mono places.
            FullRowSelect = true;
        }

        /// <summary>
        /// In this stub the two getters are plain Func properties, while ObjectListView declares
        /// its own delegate types for them (CanExpandGetterDelegate and ChildrenGetterDelegate); a
        /// lambda can be assigned to either.
        /// </summary>
        public Func<object, bool> CanExpandGetter { get; set; }
        public Func<object, IEnumerable> ChildrenGetter { get; set; }

        public override void SetObjects(IEnumerable objects)
        {
            roots = ToList(objects);
            RebuildAll(true);
        }

        /// <summary>
        /// Lays out the rows anew from the roots; without preserveState every row is collapsed.
        /// </summary>
        public void RebuildAll(bool preserveState)
        {
            if (!preserveState) expanded.Clear();
            rowObjects = new List<object>();
            levels.Clear();
            foreach (object root in roots) AddBranch(root, 0);
            BuildList();
        }

        private void AddBranch(object model, int level)
        {
            rowObjects.Add(model);
            levels.Add(level);
            if (expanded.Contains(model) && CanExpand(model))
                foreach (object child in ChildrenGetter(model)) AddBranch(child, level + 1);
        }

        private bool CanExpand(object model)
        {
            return CanExpandGetter != null && CanExpandGetter(model);
        }

        private void SetExpanded(int index, bool expand)
        {
            object model = rowObjects[index];
            if (expand == expanded.Contains(model) || (expand && !CanExpand(model))) return;
            if (expand) expanded.Add(model);
            else expanded.Remove(model);
            RebuildAll(true);
            SelectedIndices.Add(index);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ListViewItem item = GetItemAt(e.X, e.Y);
            if (item != null)
            {
                int x = e.X - item.Bounds.X - levels[item.Index] * indent;
                if (x >= 0 && x < indent) SetExpanded(item.Index, !expanded.Contains(rowObjects[item.Index]));
            }
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (SelectedIndices.Count > 0 && (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left))
            {
                SetExpanded(SelectedIndices[0], e.KeyCode == Keys.Right);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (e.ColumnIndex > 0)
            {
                e.DrawDefault = true;
                return;
            }
            // The first column: indent, expand mark, image and name.
            bool selected = SelectedIndices.Contains(e.ItemIndex);
            e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Window, e.Bounds);
            int x = e.Bounds.X + levels[e.ItemIndex] * indent;
            object model = rowObjects[e.ItemIndex];
            if (CanExpand(model))
            {
                Rectangle box = new Rectangle(x + 3, e.Bounds.Y + (e.Bounds.Height - 9) / 2, 8, 8);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
                e.Graphics.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.X + 6, box.Y + 4);
                if (!expanded.Contains(model))
                    e.Graphics.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Y + 6);
            }
            x += indent;
            if (SmallImageList != null && SmallImageList.Images.ContainsKey(e.Item.ImageKey))
            {
                e.Graphics.DrawImage(SmallImageList.Images[e.Item.ImageKey], x, e.Bounds.Y);
                x += SmallImageList.ImageSize.Width;
            }
            Rectangle text = new Rectangle(x, e.Bounds.Y, Math.Max(e.Bounds.Right - x, 0), e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, e.Item.Text, Font, text,
                selected ? SystemColors.HighlightText : SystemColors.WindowText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
