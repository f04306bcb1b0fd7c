/*
 * Login scene level that sets the static Instance on awake, before BaseLevel's own awake runs.
 */
using UnityEngine;

public class LoginLevel : BaseLevel
{
    public static LoginLevel Instance { get; private set; }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
    }

    public override void OnAwake()
    {
        Instance = this;

        base.OnAwake();
    }
}
