using System.Xml;

namespace SYTAREX.UI.StateMachine
{
    /// <summary>
    /// A transition of a state machine, leading to the state To.
    /// </summary>
    public class StateTransition
    {
        public StateItem To;

        /// <summary>
        /// Appends a Transition element naming the target state under the state's node.
        /// </summary>
        public XmlElement XmlAppend(XmlElement stateNode)
        {
            XmlElement transitionNode = stateNode.OwnerDocument.CreateElement("Transition");
            transitionNode.SetAttribute("To", To.Name);
            stateNode.AppendChild(transitionNode);
            return transitionNode;
        }
    }
}
