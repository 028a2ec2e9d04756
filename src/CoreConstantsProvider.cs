/*
 * Gives the toolkit's UniqueInstance base a CoreConstantsDef to expose.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class CoreConstantsProvider : UniqueInstance<CoreConstantsProvider> {
    public CoreConstantsDef constants;
}
