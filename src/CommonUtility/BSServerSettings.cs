/*
 * Holds one lazily created, shared default interest rate that BSSettings falls back to. The setter
 * takes a percentage and stores a fraction.
 */
namespace CommonUtility
{
    public class BSServerSettings
    {
        private static BSServerSettings ourInstance = null;

        public double DefaultInterestRate
        {
            get {return myDefaultInterestRate; }
            // Setting 5 makes the getter return 0.05; the initial 0.02 is stored directly as a
            // fraction.
            set { myDefaultInterestRate = value / 100.0; }
        }

        public static BSServerSettings Instance
        {
            get { return getInstance();}
        }

        private static BSServerSettings getInstance()
        {
            if(ourInstance == null)
            {
                ourInstance = new BSServerSettings();
            }

            return ourInstance;
        }

        private double myDefaultInterestRate = 0.02;
    }
}
