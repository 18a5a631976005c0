// The success names are one value: the scripts test for whichever name their server used.
public enum EResponseType { Success, OK = Success, SUCCESS = Success, NoError = Success, Successful = Success, Error, Timeout }
