/*
 * Holds an error string, an id and a result dictionary as public fields.
 */
using System.Collections.Generic;

public class SharedResponseModel
{
    public string error;
    public string id;
    public Dictionary<string, object> result;
}
