using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed input, one command a line:
///   press Type[:N].Method [arg]   a button, toggle, slider, touch or animation event on that scene component
///                                 (the N-th of its type when there are several, counted from 0); prints what it answers
///   press OBJECT.member [value]   sets a member of the components of the object named OBJECT, as a tick, a slider
///                                 or a drag would (`press dontShowToggle.isOn true`); prints it without a value
///   wait SECONDS                  runs the frames of that much game time
///   enter|stay|exit NAME OTHER    a trigger contact between the newest active object NAME and OTHER
///                                 (the object of that name, else a collider tagged OTHER)
///   hit NAME OTHER IMPULSE        a collision of that impulse between them
///   place NAME OTHER              the physics rolling the newest active object NAME to where OTHER is (found as above)
///   show                          prints every active text as `object: text`
/// Every command but wait and show runs one frame after it.
/// </summary>
public static class HostCommands
{
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;

        switch (words[0])
        {
            case "press":
                Press(words[1], words.Length > 2 ? words[2] : null);
                EngineLoop.Step();
                break;
            case "wait":
                EngineLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "enter":
            case "stay":
            case "exit":
                Contact("OnTrigger" + char.ToUpper(words[0][0]) + words[0].Substring(1), words[1], words[2]);
                EngineLoop.Step();
                break;
            case "hit":
                string[] hit = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Hit(hit[1], hit[2], float.Parse(hit[3], CultureInfo.InvariantCulture));
                EngineLoop.Step();
                break;
            case "place":
                GameObject placed, target;
                if (Find(words[1], words[2], out placed, out target))
                    placed.transform.position = target.transform.position;
                EngineLoop.Step();
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    private static void Press(string target, string argument)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot);
        string methodName = target.Substring(dot + 1);
        int index = 0;
        if (typeName.Contains(':'))
        {
            index = int.Parse(typeName.Substring(typeName.IndexOf(':') + 1));
            typeName = typeName.Substring(0, typeName.IndexOf(':'));
        }

        List<MonoBehaviour> found = EngineLoop.FindAll<MonoBehaviour>(true).FindAll(c => c.GetType().Name == typeName);
        if (found.Count == 0)
        {
            SetWidget(typeName, methodName, argument);
            return;
        }
        if (index >= found.Count)
        {
            Console.WriteLine("No " + typeName + " in the scene");
            return;
        }

        MethodInfo method = found[index].GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // GameBillings' members are the store's and the cloud's callbacks: no button calls them.
        if (method == null || found[index] is GameBillings)
        {
            Console.WriteLine("No " + typeName + "." + methodName);
            return;
        }

        ParameterInfo[] parameters = method.GetParameters();
        if (parameters.Length > 0 && Hidden(found[index], parameters[0].ParameterType, argument))
            return;
        object[] arguments = parameters.Length == 0 ? null : new object[] { Parse(argument, parameters[0].ParameterType) };
        try
        {
            object result = method.Invoke(found[index], arguments);
            if (result != null && !(result is System.Collections.IEnumerator))
                Console.WriteLine(typeName + "." + methodName + ": " + result);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>
    /// A member of the components of the object named OBJECT: with a value, a toggle ticked, a slider or a drag moved by
    /// the player (`press dontShowToggle.isOn true`, `press content.anchoredPosition (90,0)`); without one, printed.
    /// </summary>
    private static void SetWidget(string objectName, string member, string argument)
    {
        GameObject widget = EngineLoop.FindAll<GameObject>(true).FindLast(go => go.name == objectName);
        foreach (Component component in widget != null ? widget.GetComponents<Component>() : new Component[0])
        {
            FieldInfo field = component.GetType().GetField(member);
            PropertyInfo property = component.GetType().GetProperty(member);
            if (field == null && property == null)
                continue;

            Type type = field != null ? field.FieldType : property.PropertyType;
            if (argument == null)
                Console.WriteLine(objectName + "." + member + ": " + (field != null ? field.GetValue(component) : property.GetValue(component)));
            else if (Hidden(component, type, argument))
                return;
            else if (field != null)
                field.SetValue(component, Parse(argument, type));
            else
                property.SetValue(component, Parse(argument, type));
            return;
        }
        Console.WriteLine("No " + objectName + "." + member + " in the scene");
    }

    /// <summary>
    /// No text can be typed into an object that is hidden.
    /// </summary>
    private static bool Hidden(Component component, Type type, string argument)
    {
        if (type != typeof(string) || argument == null || component.gameObject.activeInHierarchy)
            return false;
        Console.WriteLine(component.name + " is hidden: no text can be typed into it");
        return true;
    }

    private static object Parse(string text, Type type)
    {
        if (type == typeof(string))
            return text ?? string.Empty;
        if (type == typeof(bool))
            return bool.Parse(text);
        if (type == typeof(int))
            return int.Parse(text);
        if (type == typeof(float))
            return float.Parse(text, CultureInfo.InvariantCulture);

        string[] parts = text.Trim('(', ')').Split(',');
        return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
    }

    private static void Contact(string message, string name, string otherName)
    {
        GameObject first, other;
        if (!Find(name, otherName, out first, out other) || !Touches(first) || !Touches(other))
            return;

        Send(first, message, other);
        Send(other, message, first);
    }

    /// <summary>
    /// 3D or 2D, as the receiving object's scripts take it.
    /// </summary>
    private static void Send(GameObject receiver, string message, GameObject other)
    {
        foreach (MonoBehaviour script in receiver.GetComponents<MonoBehaviour>())
        {
            if (Handles(script, message + "2D"))
                EngineLoop.SendTo(script, message + "2D", other.GetComponent<Collider2D>());
            else if (Handles(script, message))
                EngineLoop.SendTo(script, message, other.GetComponent<Collider>());
        }
    }

    private static void Hit(string name, string otherName, float impulse)
    {
        GameObject first, other;
        if (!Find(name, otherName, out first, out other) || !Touches(first) || !Touches(other))
            return;

        foreach (string message in new[] { "OnCollisionEnter", "OnCollisionStay" })
        {
            foreach (MonoBehaviour script in first.GetComponents<MonoBehaviour>())
                EngineLoop.SendTo(script, message, new Collision(other, new Vector3(0, impulse, 0)));
            foreach (MonoBehaviour script in other.GetComponents<MonoBehaviour>())
                EngineLoop.SendTo(script, message, new Collision(first, new Vector3(0, -impulse, 0)));
        }
    }

    /// <summary>
    /// A side without an enabled collider, 3D or 2D, makes no contact and no collision, as in Unity.
    /// </summary>
    private static bool Touches(GameObject side)
    {
        return Array.Exists(side.GetComponents<Collider>(), c => c.enabled) || Array.Exists(side.GetComponents<Collider2D>(), c => c.enabled);
    }

    private static bool Handles(MonoBehaviour script, string message)
    {
        for (Type type = script.GetType(); type != null; type = type.BaseType)
        {
            if (type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The newest active object NAME, and OTHER: the object of that name, else a collider tagged so.
    /// </summary>
    private static bool Find(string name, string otherName, out GameObject first, out GameObject other)
    {
        first = Newest(name);
        other = Newest(otherName) ?? TaggedCollider(otherName);
        if (first == null || other == null)
            Console.WriteLine("No contact: " + name + " / " + otherName);
        return first != null && other != null;
    }

    private static GameObject Newest(string name)
    {
        return EngineLoop.FindAll<GameObject>(false).FindLast(go => go.name == name);
    }

    private static GameObject TaggedCollider(string tag)
    {
        Collider collider = EngineLoop.FindAll<Collider>(false).Find(c => c.CompareTag(tag));
        return collider != null ? collider.gameObject : null;
    }

    private static void Show()
    {
        foreach (Component component in EngineLoop.FindAll<Component>(false))
        {
            if (component is Text)
                Print(component, ((Text)component).text);
            else if (component is TMP_Text)
                Print(component, ((TMP_Text)component).text);
            else if (component is TextMesh)
                Print(component, ((TextMesh)component).text);
        }
    }

    private static void Print(Component text, string value)
    {
        if (!string.IsNullOrEmpty(value))
            Console.WriteLine(text.name + ": " + value.Replace("\n", " / "));
    }
}
