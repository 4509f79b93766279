namespace LanriLia
{
    /// <summary>
    /// Consumer is special enumerator that accepts params of certain type ,  instead returning one -
    /// as regular enumerator does. It can be represented inside callstack of enumerators.<br></br>
    /// It can be use to create processing logic that can be represents as chain of processing pieces without
    /// interfering one with another and let "main" code-holder don't care about processing implementation.
    /// </summary>
    public abstract class Consumer< T >
    {
        /// <summary>
        /// Takes one item per call and returns nothing. What happens to the item is left to the
        /// subclass.
        /// </summary>
        public abstract void Accept( T t );

        //Cannot create instnace of abs type
        protected Consumer()
        {
        }
    }
}
