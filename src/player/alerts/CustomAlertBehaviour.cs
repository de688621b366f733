/*
 * Base for alerts that draw their own interface: subclasses must fill the panel in
 * PopulateWithAlert, while SetIcon may be overridden.
 */
using UnityEngine;
using UnityEngine.UI;

using Text = UnityEngine.UI.Text;

namespace GraphoGame.player.alerts
{
    /// <summary>
    /// The custom alert is an alert which can provide its own alert user-interface.
    /// </summary>
    public abstract class CustomAlertBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Called when the alert panel is opened, should do the instantiation of 
        /// the custom alert user-interface.
        /// </summary>
        public abstract void PopulateWithAlert(Alert alert);

        public virtual void SetIcon(Sprite icon, Color iconColor)
        {
            // by default, no-op
        }
    }
}
