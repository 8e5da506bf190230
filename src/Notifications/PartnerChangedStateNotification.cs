/*
 * Shared partner selection state, starting at Loading; SetStateAndNotify updates it and raises
 * OnStateChanged.
 */
namespace SolsaLio.WebApp.BlazorUserInterface.Notifications;

public class PartnerChangedStateNotification
{
    public SelectionState State { get; private set; } = SelectionState.Loading;
    public event Func<SelectionState, Task>? OnStateChanged;

    public void SetStateAndNotify(SelectionState state)
    {
        // Set first so handlers reading State see the new value.
        State = state;
        OnStateChanged?.Invoke(state);
    }

    public enum SelectionState
    {
        Loading = 0,
        NoneSelected = 1,
        Selected = 2
    };
}
