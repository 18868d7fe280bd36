/*
 * Models a named state that owns its outgoing transitions, keyed by string, and saves and loads
 * its Name, Description and RecordLock as XML attributes. XmlAppend writes a State element and
 * then asks each transition to append itself beneath it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;

namespace SYTAREX.UI.StateMachine
{
    /// <summary>
    /// Represents a state in a state machine.
    /// </summary>
    public class StateItem
    {   // A state, in the computer science sense of the word.
        public string Name = "State";
        /// <summary>
        /// Outgoing transitions keyed by a string, so two transitions with the same key cannot
        /// coexist.
        /// </summary>
        public Dictionary<string, StateTransition> Transitions = new Dictionary<string, StateTransition>();
        public string Description;
        public bool RecordLock;

        public StateItem()
        {
        }
        public StateItem(string Name, string Description)
        {
            this.Name = Name;
            this.Description = Description;
        }

        public List<StateTransition> GetTransitionsToState(StateItem State)
        {
            List<StateTransition> transitions = new List<StateTransition>();
            
            foreach (StateTransition stateTransition in Transitions.Values)
            {
                // StateItem defines no == operator, so this compares references: only transitions
                // whose To is this exact instance are returned.
                if (stateTransition.To == State)
                {
                    transitions.Add(stateTransition);
                }
            }

            return transitions;
        }

        public void XMLLoad(XmlElement node)
        {
            // A missing Name or Description attribute loads as an empty string, because
            // XmlElement.GetAttribute returns "" for absent attributes.
            Name = node.GetAttribute("Name");
            Description = node.GetAttribute("Description");
            RecordLock = SYTAREX.Services.sytarexXML.GetAttributeBool(node, "RecordLock", false);
        }

        public void XMLSave(XmlElement node)
        {
            node.SetAttribute("Name", Name);
            node.SetAttribute("Description", Description);
            SYTAREX.Services.sytarexXML.AddAttribute(node, "RecordLock", RecordLock);
        }

        public XmlElement XmlAppend(XmlElement GroupNode)
        {
            XmlElement stateNode = GroupNode.OwnerDocument.CreateElement("State");
            XMLSave(stateNode);
            GroupNode.AppendChild(stateNode);

            // Transitions are written after the state's own attributes, as children of the new
            // State element.
            foreach (StateTransition t in Transitions.Values)
            {
                t.XmlAppend(stateNode);
            }
            return stateNode;
        }
    }
}
