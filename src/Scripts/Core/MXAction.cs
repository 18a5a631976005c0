// The game's callback and event types.
public delegate void MXAction(params object[] param);
public delegate void MXAction<T>(T param);
public delegate void MXAction<T1, T2>(T1 param1, T2 param2);
public delegate void MXSimpleAction();
