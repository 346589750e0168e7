// Stand-in for NodeCanvas's dialogue trees (NodeCanvas.DialogueTrees), as the project's modified
// fork has them: statements carry an int actor id, isClerk, bg and effect. A DialogueTree is an
// asset, Resources/DialogTree/<name>.asset, in this stand-in's own text format:
//
//   # a comment; blank lines are skipped
//   S <actor> [clerk] [bg=<name>] [effect=<name>] | <text>   a statement by actor id <actor> (a clerk with "clerk")
//   C [image] [time=<seconds>] [last]                        a multiple choice (image options, time limit,
//                                                            showLastStatement); its options are the O lines after it
//   O <label> | <text>                                       an option; choosing it goes on at <label>
//   L <label>                                                a label for the entry that follows
//   J <label>                                                go on at <label>
//   E                                                        the dialogue ends here
//   A <Type>.<Method> [<arg> ...]                            an action: when the dialogue reaches it, the game's static
//                                                            method is called by reflection with the arguments (each an
//                                                            enum name or a number; a last array parameter takes the
//                                                            rest), e.g. A ActionManager.TakeEffect UnlockWorkPosition 2
//
// Entries run in file order and the dialogue ends after the last one. "\n" in a text is a line break.
// allNodes holds the S, C and A entries in file order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.DialogueTrees
{
    /// <summary>
    /// NodeCanvas's IStatement also has audio and meta; here only text is required.
    /// </summary>
    public interface IStatement
    {
        string text { get; }
    }

    /// <summary>
    /// NodeCanvas's IDialogueActor also has name, portrait, portraitSprite, dialogueColor and
    /// dialoguePosition; only transform exists here.
    /// </summary>
    public interface IDialogueActor
    {
        Transform transform { get; }
    }

    public class Statement : IStatement
    {
        public string text { get; set; }
        public AudioClip audio { get; set; }
        public int actor { get; set; }
        public bool isClerk { get; set; }
        public string bg { get; set; }
        public string effect { get; set; }
    }

    public class StatementNode : Node
    {
        public Statement Statement { get; internal set; }
    }

    internal class MultipleChoiceNode : Node
    {
        internal readonly List<Statement> options = new List<Statement>();
        internal readonly List<string> labels = new List<string>();
        internal readonly List<int> targets = new List<int>();
        internal float availableTime;
        internal bool showLastStatement;
        internal bool isImage;
    }

    internal class ActionNode : Node
    {
        internal string[] words;

        internal void Run()
        {
            int dot = words[1].LastIndexOf('.');
            Type type = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = type ?? assembly.GetType(words[1].Substring(0, dot));
            }
            MethodInfo method = type.GetMethod(words[1].Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type t = parameters[i].ParameterType;
                if (t.IsArray && i == parameters.Length - 1)
                {
                    Array rest = Array.CreateInstance(t.GetElementType(), Math.Max(0, words.Length - 2 - i));
                    for (int j = 0; j < rest.Length; j++)
                    {
                        rest.SetValue(Value(t.GetElementType(), words[2 + i + j]), j);
                    }
                    args[i] = rest;
                }
                else
                {
                    args[i] = Value(t, words[2 + i]);
                }
            }
            method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static object Value(Type type, string word)
        {
            return type.IsEnum ? Enum.Parse(type, word) : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }
    }

    public class SubtitlesRequestInfo
    {
        public Statement statement;
        public IDialogueActor actor;
        public Action Continue;

        internal SubtitlesRequestInfo(Statement statement, IDialogueActor actor, Action callback)
        {
            this.statement = statement;
            this.actor = actor;
            Continue = callback;
        }
    }

    public class MultipleChoiceRequestInfo
    {
        public Dictionary<IStatement, int> options;
        public float availableTime;
        public bool showLastStatement;
        public bool _isImage;
        public Action<int> SelectOption;

        internal MultipleChoiceRequestInfo(Dictionary<IStatement, int> options, float availableTime, bool showLastStatement, bool isImage, Action<int> callback)
        {
            this.options = options;
            this.availableTime = availableTime;
            this.showLastStatement = showLastStatement;
            _isImage = isImage;
            SelectOption = callback;
        }
    }

    public class DialogueTree : Graph
    {
        public static event Action<DialogueTree> OnDialogueStarted;
        /// <summary>
        /// No method in this class invokes this event, so it never fires in this stub; NodeCanvas
        /// raises it when a running dialogue is paused.
        /// </summary>
        public static event Action<DialogueTree> OnDialoguePaused;
        public static event Action<DialogueTree> OnDialogueFinished;
        public static event Action<SubtitlesRequestInfo> OnSubtitlesRequest;
        public static event Action<MultipleChoiceRequestInfo> OnMultipleChoiceRequest;

        internal static void RaiseStarted(DialogueTree tree)
        {
            if (OnDialogueStarted != null)
            {
                OnDialogueStarted(tree);
            }
        }

        internal static void RaiseFinished(DialogueTree tree)
        {
            if (OnDialogueFinished != null)
            {
                OnDialogueFinished(tree);
            }
        }

        internal static void RaiseSubtitles(SubtitlesRequestInfo info)
        {
            if (OnSubtitlesRequest != null)
            {
                OnSubtitlesRequest(info);
            }
        }

        internal static void RaiseChoice(MultipleChoiceRequestInfo info)
        {
            if (OnMultipleChoiceRequest != null)
            {
                OnMultipleChoiceRequest(info);
            }
        }

        /// <summary>
        /// Reads the text format above. Entries are nodes, jump labels (J) or null (E).
        /// </summary>
        internal void LoadAsset(string text)
        {
            allNodes = new List<Node>();
            List<object> entries = new List<object>();
            Dictionary<string, int> labels = new Dictionary<string, int>();
            MultipleChoiceNode choice = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                string body = "";
                int bar = line.IndexOf('|');
                if (bar >= 0)
                {
                    body = line.Substring(bar + 1).Trim().Replace("\\n", "\n");
                    line = line.Substring(0, bar);
                }
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0])
                {
                    case "S":
                        Statement statement = new Statement { text = body, actor = int.Parse(words[1]) };
                        for (int i = 2; i < words.Length; i++)
                        {
                            if (words[i] == "clerk")
                            {
                                statement.isClerk = true;
                            }
                            else if (words[i].StartsWith("bg="))
                            {
                                statement.bg = words[i].Substring(3);
                            }
                            else if (words[i].StartsWith("effect="))
                            {
                                statement.effect = words[i].Substring(7);
                            }
                        }
                        StatementNode node = new StatementNode { Statement = statement };
                        entries.Add(node);
                        allNodes.Add(node);
                        break;
                    case "C":
                        choice = new MultipleChoiceNode();
                        for (int i = 1; i < words.Length; i++)
                        {
                            if (words[i] == "image")
                            {
                                choice.isImage = true;
                            }
                            else if (words[i] == "last")
                            {
                                choice.showLastStatement = true;
                            }
                            else if (words[i].StartsWith("time="))
                            {
                                choice.availableTime = float.Parse(words[i].Substring(5), CultureInfo.InvariantCulture);
                            }
                        }
                        entries.Add(choice);
                        allNodes.Add(choice);
                        break;
                    case "A":
                        ActionNode action = new ActionNode { words = words };
                        entries.Add(action);
                        allNodes.Add(action);
                        break;
                    case "O":
                        choice.options.Add(new Statement { text = body });
                        choice.labels.Add(words[1]);
                        break;
                    case "L":
                        labels[words[1]] = entries.Count;
                        break;
                    case "J":
                        entries.Add(words[1]);
                        break;
                    case "E":
                        entries.Add(null);
                        break;
                    default:
                        throw new FormatException("DialogueTree " + name + ": unknown line " + raw);
                }
            }
            for (int i = 0; i < entries.Count; i++)
            {
                Node node = entries[i] as Node;
                if (node != null)
                {
                    node.next = Resolve(entries, labels, i + 1);
                }
                MultipleChoiceNode choiceNode = node as MultipleChoiceNode;
                if (choiceNode != null)
                {
                    foreach (string label in choiceNode.labels)
                    {
                        choiceNode.targets.Add(Resolve(entries, labels, Label(labels, label)));
                    }
                }
            }
        }

        // The node index reached from entry position pos, following jumps; -1 for the end.
        private int Resolve(List<object> entries, Dictionary<string, int> labels, int pos)
        {
            for (int guard = 0; pos < entries.Count && guard <= entries.Count; guard++)
            {
                object entry = entries[pos];
                if (entry == null)
                {
                    return -1;
                }
                if (entry is Node)
                {
                    return allNodes.IndexOf((Node)entry);
                }
                pos = Label(labels, (string)entry);
            }
            return -1;
        }

        private int Label(Dictionary<string, int> labels, string label)
        {
            int pos;
            if (!labels.TryGetValue(label, out pos))
            {
                throw new FormatException("DialogueTree " + name + ": no label " + label);
            }
            return pos;
        }
    }
}
