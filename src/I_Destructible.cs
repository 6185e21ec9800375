/*
 * Extends the vulnerable contract with a death method that takes no arguments.
 */
using UnityEngine;

public interface I_Destructible : I_Vulnerable
{
    void death();
}
