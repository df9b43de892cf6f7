/*
 * Plain data holder describing an event, whose constructor copies each argument into the public
 * field of the same name.
 */
using System.Xml.Serialization;
	
namespace ZombieRush.Event
{
    public class EventData
    {
        public int hours;
        public int maxObjectiveAmount;
        public int[] objectiveAmounts;
        public string ID;
        public string unitID;
        public string titleID;
        public string descriptionID;
        public Entity sender;
        public Action action;
        public Entity reciever;

        public EventData(int _hours, int _maxObjectiveAmount, int[] _objectiveAmounts, string _ID, string _unitID, string _titleID, string _descriptionID, Entity _sender, Action _action, Entity _reciever)
        {
            hours = _hours;
            maxObjectiveAmount = _maxObjectiveAmount;
            // The array is stored by reference, so later changes to it by the caller also show up
            // in this object.
            objectiveAmounts = _objectiveAmounts;
            ID = _ID;
            unitID = _unitID;
            titleID = _titleID;
            descriptionID = _descriptionID;
            sender = _sender;
            action = _action;
            reciever = _reciever;
        }
    	}
}
