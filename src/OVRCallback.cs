// Callback delegates used by the messenger for events with zero to three arguments
public delegate void OVRCallback();
/// <summary>
/// Handlers for the float sign events must match this one-argument form.
/// </summary>
public delegate void OVRCallback<T>(T arg1);
public delegate void OVRCallback<T, U>(T arg1, U arg2);
public delegate void OVRCallback<T, U, V>(T arg1, U arg2, V arg3);
