namespace JaltaZa.Interfaces
{
    /// <summary>
    /// Named factory creating a node from parameter nodes, with arity bounds the factory checks.
    /// </summary>
    public interface IExpFunction
    {
        
        string Name { get; }

        /// <summary>
        /// vezme pole nodu jako parametry a vyhodnoti jejich call
        /// </summary>
        IExpNode Create(params IExpNode[] parameters);

        int MinParameters { get; }
        int MaxParameters { get; }

       
    }
}
