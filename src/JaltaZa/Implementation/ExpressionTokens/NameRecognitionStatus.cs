namespace JaltaZa.Implementation.ExpressionTokens
{
    public enum NameRecognitionStatus
    {
        /// <summary>
        /// The input string was completely recognized, and formed e.g. a valid name for an object
        /// </summary>
        Complete,
        
        /// <summary>
        /// the input string contained names or tokens which did not form a complete known word, but the input could also be a start or prefix of a word
        /// </summary>
        Unfinished, 
        
        /// <summary>
        /// this input stream did not contain any valid name of any object
        /// </summary>
        Invalid
    }
}
