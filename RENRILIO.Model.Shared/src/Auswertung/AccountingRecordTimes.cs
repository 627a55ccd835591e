/*
 * Carries three durations of an accounting record (rigging, production and break time) as doubles
 * with pass-through properties. This code fixes no unit, and no property is derived from another.
 */
namespace RENRILIO.Model.Shared.Auswertung
{
    public class AccountingRecordTimes
    {
        private double _riggingTime;
        public double riggingTime 
        {
        	get { return _riggingTime; }
        	set { _riggingTime = value; }
        }
        private double _productionTime;
        public double productionTime 
        {
        	get { return _productionTime; }
        	set { _productionTime = value; }
        }
        private double _breakTime;
        public double breakTime 
        {
        	get { return _breakTime; }
        	set { _breakTime = value; }
        }
    }
}
