using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Rewired.UI.ControlMapper {
    /// <summary>
    /// An interface that can be applied to a Selectable component to provide
    /// extended control over its behavior and visuals.
    /// </summary>
    public interface ICustomSelectable : ICancelHandler {

        // additional custom visual states
        
        /// <summary>
        /// A sprite to swap to when the selectable is disabled but highlighted.
        /// </summary>
        Sprite disabledHighlightedSprite { get; set; }

        /// <summary>
        /// A color tint to use when the selectable is disabled but highlighted.
        /// </summary>
        Color disabledHighlightedColor { get; set; }

        /// <summary>
        /// An animator trigger to use when the selectable is disabled but highlighted.
        /// </summary>
        string disabledHighlightedTrigger { get; set; }



        // auto navigation options

        /// <summary>
        /// When true, navigation to the a selectable above this one will be disabled.
        /// Useful when we want the player to be forced to navigate in a particular manner,
        /// while separating visuals from logic.
        /// </summary>
        bool autoNavUp { get; set; }

        /// <summary>
        /// When true, navigation to the a selectable below this one will be disabled.
        /// Useful when we want the player to be forced to navigate in a particular manner,
        /// while separating visuals from logic.
        /// </summary>
        bool autoNavDown { get; set; }

        /// <summary>
        /// When true, navigation to the a selectable to the left of this one will be disabled.
        /// Useful when we want the player to be forced to navigate in a particular manner,
        /// while separating visuals from logic.
        /// </summary>
        bool autoNavLeft { get; set; }

        /// <summary>
        /// When true, navigation to the a selectable to the right of this one will be disabled.
        /// Useful when we want the player to be forced to navigate in a particular manner,
        /// while separating visuals from logic.
        /// </summary>
        bool autoNavRight { get; set; }



        // callbacks

        /// <summary>
        /// Callback for when the selectable's Cancel button is pressed.
        /// </summary>
        event UnityAction CancelEvent;
    }
}
