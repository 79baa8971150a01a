/*
 * Adds a list of feature layers to the map's overlap collection as a command and removes them
 * again on undo. After each pass, the active map view is told to change its thread state. Excute
 * and UnExcute mirror each other, differing only in Add versus Remove.
 */
using System.Collections.Generic;
using TALDANEX.Frame;
using TALDANEX.Map.Layers;
using TALDANEX.Map.MapView;
using TALDANEX.Types;

namespace TALDANEX.Map.Overlap
{
    public class OverlapCommand : ICommand
    {
        private string m_Name;
        private string m_Description;
        private Application m_Application;
        private List<FeatureLayer> m_FeatureLayers;

        /// <summary>
        /// The caller's list is kept by reference, so later changes to it alter what Excute and
        /// UnExcute process.
        /// </summary>
        public OverlapCommand(List<FeatureLayer> FeatureLayers, Application Application)
        {
            m_FeatureLayers = FeatureLayers;
            m_Application = Application;
        }

        #region ICommand 成员

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        /// <summary>
        /// GetFocus is called once per layer before each Add, and ChangeThreadState once after the
        /// loop. With an empty list nothing is added, but ChangeThreadState still runs if there is
        /// an active view.
        /// </summary>
        public void Excute()
        {
            for (int i = 0; i < m_FeatureLayers.Count; i++)
            {
                // The null check guards GetFocus and ChangeThreadState; the Add call below still
                // dereferences m_Application.
                if (m_Application != null && m_Application.Map.ActivedMapview!=null)
                    m_Application.Map.ActivedMapview.GetFocus();
                m_Application.Map.Overlap.Add(m_FeatureLayers[i]);
            }
            if (m_Application != null && m_Application.Map.ActivedMapview != null)
                m_Application.Map.ActivedMapview.ChangeThreadState();
        }

        /// <summary>
        /// This removes the same layers in the same order in which Excute added them.
        /// </summary>
        public void UnExcute()
        {
            for (int i = 0; i < m_FeatureLayers.Count; i++)
            {
                if (m_Application != null && m_Application.Map.ActivedMapview != null)
                    m_Application.Map.ActivedMapview.GetFocus();
                m_Application.Map.Overlap.Remove(m_FeatureLayers[i]);
            }
            if (m_Application != null && m_Application.Map.ActivedMapview != null)
                m_Application.Map.ActivedMapview.ChangeThreadState();
        }

        #endregion
    }
}
