using System;
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

/// <summary>
/// Base class for idapi field calculators.
/// </summary>
public abstract class IDAPIFieldCalculator
{
    /// <summary>
    /// Gets the input fields.
    /// </summary>
    /// <returns>An array of <see cref="IIDAPIField"/> representing the input fields.</returns>
    public abstract IIDAPIField[] GetInputFields();

    /// <summary>
    /// Calculates the values based on the input fields.
    /// </summary>
    /// <param name="values">A dictionary to store the calculated values.</param>
    /// <param name="rawValues">A dictionary containing the raw values of the input fields.</param>
    public abstract void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues);

    /// <summary>
    /// Gets the output field.
    /// </summary>
    /// <returns>An instance of <see cref="IIDAPIField"/> representing the output field.</returns>
    public abstract IIDAPIField GetOutputField();

    /// <summary>
    /// Finds the index of the most recent time field in the evaluation fields array.
    /// </summary>
    /// <param name="values">A dictionary containing the values of the evaluation fields.</param>
    /// <param name="evaluationFields">An array of evaluation fields.</param>
    /// <returns>The index of the most recent time field or null if no time field is found.</returns>
    protected int? FindIndexOfMostRecentTime(Dictionary<IIDAPIField, object> values, IIDAPIField[] evaluationFields)
    {
        // Stays null when no evaluation field holds a time later than DateTime.MinValue, so
        // callers must treat null as "no snapshot yet".
        int? mostRecentIndex = null;
        DateTime mostRecentTime = DateTime.MinValue;

        for (int i = 0; i < evaluationFields.Length; i++)
        {
            // Missing keys and null values are both skipped; a present value that is not a
            // DateTime throws InvalidCastException here.
            if (values.TryGetValue(evaluationFields[i], out var raw) && raw != null)
            {
                DateTime time = (DateTime)raw;
                // Strict greater-than means ties keep the earlier index, e.g. equal times at index
                // 1 and 3 give 1.
                if (time > mostRecentTime)
                {
                    mostRecentTime = time;
                    mostRecentIndex = i;
                }
            }
        }

        return mostRecentIndex;
    }

    /// <summary>
    /// Same scan as FindIndexOfMostRecentTime but returns the field itself; null means no usable
    /// time was found.
    /// </summary>
    protected IIDAPIField FindFieldWithMostRecentTime(Dictionary<IIDAPIField, object> values, IIDAPIField[] evaluationFields)
    {
        IIDAPIField mostRecentField = null;
        DateTime mostRecentTime = DateTime.MinValue;

        for (int i = 0; i < evaluationFields.Length; i++)
        {
            if (values.TryGetValue(evaluationFields[i], out object rawTime) && rawTime != null)
            {
                DateTime time = (DateTime)rawTime;
                if (time > mostRecentTime)
                {
                    mostRecentTime = time;
                    mostRecentField = evaluationFields[i];
                }
            }
        }

        return mostRecentField;
    }

    /// <summary>
    /// Sets the value for the output field based on the evaluation fields.
    /// </summary>
    /// <param name="values">A dictionary containing the values of the evaluation fields.</param>
    /// <param name="evaluationFields">An array of evaluation fields.</param>
    /// <param name="outputField">The output field to set the value for.</param>
    /// <returns>True if the value was set successfully, false otherwise.</returns>
    protected bool SetValueForOutputField(Dictionary<IIDAPIField, object> values, IIDAPIField[] evaluationFields, IIDAPIField outputField)
    {
        // The output receives the snapshot field's own value, that is the time itself, not a
        // paired input.
        IIDAPIField mostRecentField = FindFieldWithMostRecentTime(values, evaluationFields);

        if (mostRecentField == null)
        {
            return false;
        }

        // Overwrites any existing output value; the key is known to exist because the scan found
        // it.
        values[outputField] = values[mostRecentField];

        return true;
    }

    /// <summary>
    /// Sets the value for the output field based on the evaluation fields and input fields.
    /// </summary>
    /// <param name="values">A dictionary containing the values of the evaluation fields.</param>
    /// <param name="evaluationFields">An array of evaluation fields.</param>
    /// <param name="outputField">The output field to set the value for.</param>
    /// <param name="inputFields">An array of input fields.</param>
    /// <returns>True if the value is successfully set for the output field, false otherwise.</returns>
    protected bool SetValueForOutputField(Dictionary<IIDAPIField, object> values, IIDAPIField[] evaluationFields, IIDAPIField outputField, IIDAPIField[] inputFields)
    {
        // Index positions in evaluationFields and inputFields must line up, e.g. snapshot index 2
        // selects inputFields[2].
        int? index = FindIndexOfMostRecentTime(values, evaluationFields);

        if (!index.HasValue)
        {
            return false;
        }

        // A missing input leaves the output untouched and reports false, even though a snapshot
        // time exists.
        if (!values.TryGetValue(inputFields[index.Value], out var outputValue))
        {
            return false;
        }

        values[outputField] = outputValue;

        return true;
    }

    /// <summary>
    /// Sets the value for the output field based on the evaluation fields and input values.
    /// </summary>
    /// <param name="values">The dictionary of values.</param>
    /// <param name="evaluationFields">An array of evaluation fields.</param>
    /// <param name="outputField">The output field.</param>
    /// <param name="inputValues">The input values.</param>
    /// <returns>True if the output field is set successfully; otherwise, false.</returns>
    protected bool SetValueForOutputField(Dictionary<IIDAPIField, object> values, IIDAPIField[] evaluationFields, IIDAPIField outputField, object[] inputValues)
    {
        // inputValues must have at least as many entries as evaluationFields, or the lookup throws
        // IndexOutOfRangeException.
        int? index = FindIndexOfMostRecentTime(values, evaluationFields);

        if (!index.HasValue)
        {
            return false;
        }

        // A null entry in inputValues is written through as null and still reports true.
        values[outputField] = inputValues[index.Value];

        return true;
    }
}
