/// <summary>
/// Two event classes, each carrying the window it concerns; the static Call on each builds the
/// event and hands it to ExEvent.BaseEvent.Call, which passes it to handler methods marked with
/// that event's type.
/// </summary>
public class UIEvents
{
    public sealed class OnWindowShow : ExEvent.BaseEvent
    {
        public IWindow window { get; private set; }

        public OnWindowShow(IWindow window)
        {
            this.window = window;
        }

        public static void Call(IWindow window)
        {
            ExEvent.BaseEvent.Call(new OnWindowShow(window));
        }
    }

    public sealed class OnWindowHide : ExEvent.BaseEvent
    {
        public IWindow window { get; private set; }

        public OnWindowHide(IWindow window)
        {
            this.window = window;
        }

        public static void Call(IWindow window)
        {
            ExEvent.BaseEvent.Call(new OnWindowHide(window));
        }
    }
}
