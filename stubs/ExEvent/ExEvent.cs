// Stand-in for the ExEvent event-bus library: BaseEvent.Call(e) invokes, on every active
// MonoBehaviour of the scene, each method marked [ExEventHandler(typeof(E))] for the event's type.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExEvent
{
    public abstract class BaseEvent
    {
        public static void Call(BaseEvent e)
        {
            foreach (var target in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                for (var type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var handler = method.GetCustomAttribute<ExEventHandler>();
                        if (handler == null || handler.type != e.GetType()) continue;
                        try
                        {
                            method.Invoke(target, new object[] { e });
                        }
                        catch (TargetInvocationException ex)
                        {
                            Debug.LogException(ex.InnerException);
                        }
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExEventHandler : Attribute
    {
        public readonly Type type;

        public ExEventHandler(Type type)
        {
            this.type = type;
        }
    }
}
