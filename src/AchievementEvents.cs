/*
 * Event types for the achievement system. Each is a sealed ExEvent.BaseEvent with a read-only
 * payload and a static Call that builds the event and dispatches it through
 * ExEvent.BaseEvent.Call. Progress events carry a condition type with either a numeric value or an
 * item. Stage events carry the AchievementStage concerned, and OnCloseAwardWindow carries the
 * AchievementData. Callers raise them with Call rather than constructing and dispatching by hand.
 */
using UnityEngine;
using UnityEngine.UI;


public class AchievementEvents {

    /// <summary>
    /// Вызывать при добавлении любого рода прогресса.
    /// Т.е. фиксированное или пропорциональное, все равно
    ///  <see cref="AchievementEvents.OnProgressAdd"/>
    /// </summary>
    public sealed class OnProgressAdd : ExEvent.BaseEvent 
    {
        /// <summary>
        /// Private setters let listeners read the payload but not change it after construction.
        /// value is passed through as given, with no check on sign or range.
        /// </summary>
        public AchievementConditionTypes type{ get; private set;}
        public float value{ get; private set;}

        public OnProgressAdd(AchievementConditionTypes type, float value)
        {
            this.type = type;
            this.value = value;
        }

        /// <summary>
        /// Builds a new event on every call, with nothing cached or merged, so two calls dispatch
        /// twice.
        /// </summary>
        public static void Call(AchievementConditionTypes type, float value)
        {
            OnProgressAdd evn = new OnProgressAdd(type, value);
            ExEvent.BaseEvent.Call(evn);
        }
    }

    /// <summary>
    /// Вызывать при добавлении любого рода прогресса, в котором есть ссылка на item
    /// Т.е. фиксированное или пропорциональное, все равно
    ///  <see cref="AchievementEvents.OnProgressAddWithItem"/>
    /// </summary>
    public sealed class OnProgressAddWithItem : ExEvent.BaseEvent
    {
        public AchievementConditionTypes type { get; private set; }
        public AbstractItem item { get; private set; }

        public OnProgressAddWithItem(AchievementConditionTypes type, AbstractItem item)
        {
            this.type = type;
            this.item = item;
        }

        /// <summary>
        /// Unlike the other Call methods, this one also prints the type and item to the Unity
        /// console on every call.
        /// </summary>
        public static void Call(AchievementConditionTypes type, AbstractItem item)
        {
            MonoBehaviour.print("Call add progress " + type + " " + item);
            OnProgressAddWithItem evn = new OnProgressAddWithItem(type, item);
            ExEvent.BaseEvent.Call(evn);
        }
    }



    public sealed class OnCompleteAchievementStage : ExEvent.BaseEvent
    {
        /// <summary>
        /// Each stage event stores only the reference passed in; a null stage is not rejected here.
        /// </summary>
        public AchievementStage stage { get; private set; }

        public OnCompleteAchievementStage(AchievementStage stage)
        {
            this.stage = stage;
        }

        public static void Call(AchievementStage stage)
        {
            OnCompleteAchievementStage evn = new OnCompleteAchievementStage(stage);
            ExEvent.BaseEvent.Call(evn);
        }
    }


    public sealed class OnChangeAchievementStageData : ExEvent.BaseEvent
    {
        public AchievementStage stage { get; private set; }

        public OnChangeAchievementStageData(AchievementStage stage)
        {
            this.stage = stage;
        }

        public static void Call(AchievementStage stage)
        {
            var evn = new OnChangeAchievementStageData(stage);
            ExEvent.BaseEvent.Call(evn);
        }

    }

    /// <summary>
    /// Has the same payload as OnGetAwardAchievementStage, so only the event type tells a listener
    /// which of the two was raised.
    /// </summary>
    public sealed class OnClickGetAwardForAchievementStage : ExEvent.BaseEvent
    {
        public AchievementStage stage { get; private set; }

        public OnClickGetAwardForAchievementStage(AchievementStage stage)
        {
            this.stage = stage;
        }

        public static void Call(AchievementStage stage)
        {
            OnClickGetAwardForAchievementStage evn = new OnClickGetAwardForAchievementStage(stage);
            ExEvent.BaseEvent.Call(evn);
        }
    }


    public sealed class OnGetAwardAchievementStage : ExEvent.BaseEvent
    {
        public AchievementStage stage { get; private set; }

        public OnGetAwardAchievementStage(AchievementStage stage)
        {
            this.stage = stage;
        }

        public static void Call(AchievementStage stage)
        {
            OnGetAwardAchievementStage evn = new OnGetAwardAchievementStage(stage);
            ExEvent.BaseEvent.Call(evn);
        }
    }

    public sealed class OnStartNewStage : ExEvent.BaseEvent
    {
        public AchievementStage stage { get; private set; }

        public OnStartNewStage(AchievementStage stage)
        {
            this.stage = stage;
        }

        public static void Call(AchievementStage stage)
        {
            OnStartNewStage evn = new OnStartNewStage(stage);
            ExEvent.BaseEvent.Call(evn);
        }
    }

    public sealed class OnCloseAwardWindow : ExEvent.BaseEvent
    {
        /// <summary>
        /// The only event keyed by AchievementData rather than by a stage.
        /// </summary>
        public AchievementData achievement { get; private set; }

        public OnCloseAwardWindow(AchievementData achievement)
        {
            this.achievement = achievement;
        }

        public static void Call(AchievementData achievement)
        {
            var evn = new OnCloseAwardWindow(achievement);
            ExEvent.BaseEvent.Call(evn);
        }
    }
}
