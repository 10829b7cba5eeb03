/*
 * Serializable record of a validation failure's status code and description text.
 */
using System;

[Serializable]
internal class ValidationFailureData
{
    public int status;
    public string description;
}
