using ExpressionEngine.Parameters;
using System;


namespace ExpressionEngine.Interfaces
{
    /// <summary>
    /// Represents node value.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Invariant value.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Performs addition operation of current instance and addend.
        /// </summary>
        /// <param name="addend"></param>
        /// <returns></returns>
        IParameter Add(IParameter addend);

        /// <summary>
        /// Performs subtraction operation of current instance and subtrahend.
        /// </summary>
        /// <param name="subtrahend"></param>
        /// <returns></returns>
        IParameter Subtract(IParameter subtrahend);

        /// <summary>
        /// Performs multiplication operation of current instance and factor.
        /// </summary>
        /// <param name="factor"></param>
        /// <returns></returns>
        IParameter Multuply(IParameter factor);

        /// <summary>
        /// Performs division operation of current instance and divisor.
        /// </summary>
        /// <param name="divisor"></param>
        /// <returns></returns>
        IParameter Divide(IParameter divisor);

        /// <summary>
        /// Performs multiplication operation of current instance and coefficient.
        /// </summary>
        /// <param name="coef"></param>
        /// <returns></returns>
        IParameter Multuply(long coef);

        /// <summary>
        /// Performs operation of element at specified index on current instance.
        /// </summary>
        /// <param name="identifier">Array of indexes.</param>
        /// <returns></returns>
        IParameter ElementAt(IParameter identifier);

        /// <summary>
        /// Evaluates expression defined by binary operator and its two operands.
        /// </summary>
        /// <param name="sndOperand"></param>
        /// <param name="operator"></param>
        /// <returns></returns>
        IParameter ElementAt(IParameter sndOperand, IParameter @operator);

        /// <summary>
        /// Attempt to cast current instance to specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryCast<T>(out T value) where T : IParameter;

        /// <summary>
        /// Attempt to convert current instance to specified type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryConvert(Type type, out IParameter value);

        /// <summary>
        /// Converts curret instance to specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T Convert<T>() where T : IParameter;

        /// <summary>
        /// Clone current instance.
        /// </summary>
        /// <returns></returns>
        IParameter Clone();

        /// <summary>
        /// Attempt to get double value of any type.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryGetDoubleValue(out double value);

        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <returns></returns>
        Parameters.String ToStringParameter();
    }

    /// <summary>
    /// Represents node value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IParameter<T> : IParameter
        where T : IParameter
    {
        /// <summary>
        /// Performs addition operation of current instance and addend.
        /// </summary>
        /// <param name="addend"></param>
        /// <returns></returns>
        new T Add(T addend);

        /// <summary>
        /// Performs subtraction operation of current instance and subtrahend.
        /// </summary>
        /// <param name="subtrahend"></param>
        /// <returns></returns>
        new T Subtract(T subtrahend);

        /// <summary>
        /// Performs multiplication operation of current instance and factor.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        new T Multuply(T parameter);

        /// <summary>
        /// Performs division operation of current instance and divisor.
        /// </summary>
        /// <param name="divisor"></param>
        /// <returns></returns>
        new T Divide(T divisor);
    }
}
