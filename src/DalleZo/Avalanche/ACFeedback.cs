/*
 * Holds an immutable pair of strings, a searched text and a chosen text, exposed through read-only
 * properties.
 */
namespace DalleZo.Avalanche
{
    class ACFeedback
    {
        string mySearched;
        string myChosen;

        public ACFeedback(string searched, string chosen)
        {
            mySearched = searched;
            myChosen = chosen;
        }

        public string Searched { get { return mySearched; } }
        public string Chosen { get { return myChosen; } }

    }

}
