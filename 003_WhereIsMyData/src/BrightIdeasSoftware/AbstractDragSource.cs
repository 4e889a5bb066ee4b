using System;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A Null implementation of IDragSource.
    /// </summary>
    public class AbstractDragSource : IDragSource
    {
        #region IDragSource Members

        /// <summary>
        /// Return a data object that will be used during the drag. StartDrag means just that:
        /// the drag operation is starting so initialize whatever is needed to start the drag.
        /// Return null to indicate that the drag should not be started.
        /// </summary>
        /// <param name="olv"></param>
        /// <param name="button"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual object StartDrag(ObjectListView olv, MouseButtons button, OLVListItem item) {
            // Null means a drag never starts unless a subclass overrides this. Subclasses override
            // only the members they need and keep these do-nothing defaults for the rest.
            return null;
        }

        /// <summary>
        /// What operations can be performed on the dragged object?
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual DragDropEffects GetAllowedEffects(Object data) {
            // No effects are allowed, so nothing from this source can be dropped.
            return DragDropEffects.None;
        }

        /// <summary>
        /// The drag operation wrapped up. 
        /// </summary>
        /// <param name="dragObject"></param>
        /// <param name="effect"></param>
        public virtual void EndDrag(Object dragObject, DragDropEffects effect) {
        }

        #endregion
    }
}
