/*
 * Fourteen event kinds numbered from zero, covering click, hover, press, activate, double click
 * and select.
 */
namespace AnimationOrTween
{
	/// <summary>
	/// Behavior-determining enums.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
