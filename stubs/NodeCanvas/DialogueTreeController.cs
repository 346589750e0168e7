// Stand-in for NodeCanvas's DialogueTreeController (NodeCanvas.DialogueTrees): walks its graph,
// raising DialogueTree's static events; a request's Continue/SelectOption moves it on (once);
// an action runs and moves it on at once.
using System.Collections.Generic;
using NodeCanvas.Framework;

namespace NodeCanvas.DialogueTrees
{
    public class DialogueTreeController : GraphOwner<DialogueTree>, IDialogueActor
    {
        private DialogueTree _running;
        private int _step;

        public void StartDialogue()
        {
            if (graph == null)
            {
                return;
            }
            StopBehaviour();
            _running = graph;
            DialogueTree.RaiseStarted(_running);
            Enter(_running.allNodes.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// Stops the running dialogue where it is; its pending requests no longer move it on.
        /// </summary>
        public override void StopBehaviour()
        {
            _running = null;
            _step++;
        }

        private void Enter(int index)
        {
            int step = ++_step;
            DialogueTree tree = _running;
            if (index < 0)
            {
                _running = null;
                DialogueTree.RaiseFinished(tree);
                return;
            }
            Node node = tree.allNodes[index];
            ActionNode action = node as ActionNode;
            if (action != null)
            {
                action.Run();
                if (step == _step)
                {
                    Enter(node.next);
                }
                return;
            }
            StatementNode statementNode = node as StatementNode;
            if (statementNode != null)
            {
                DialogueTree.RaiseSubtitles(new SubtitlesRequestInfo(statementNode.Statement, this, () =>
                {
                    if (step == _step)
                    {
                        Enter(node.next);
                    }
                }));
                return;
            }
            MultipleChoiceNode choice = (MultipleChoiceNode)node;
            Dictionary<IStatement, int> options = new Dictionary<IStatement, int>();
            for (int i = 0; i < choice.options.Count; i++)
            {
                options.Add(choice.options[i], i);
            }
            DialogueTree.RaiseChoice(new MultipleChoiceRequestInfo(options, choice.availableTime, choice.showLastStatement, choice.isImage, i =>
            {
                if (step == _step)
                {
                    Enter(choice.targets[i]);
                }
            }));
        }
    }
}
