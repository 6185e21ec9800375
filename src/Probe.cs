/*
 * Reports whether a collider on the chosen layers sits exactly at the probe's position, inverted
 * when NOT is set. With AND or OR, partner probes are evaluated first through their own getValue,
 * so probes chain into larger logic; a partner list that leads back to this probe would recurse
 * without end.
 */
using UnityEngine;
public class Probe : MonoBehaviour {//probes 'allow' electricity to pass when they are activated
    [SerializeField]
    private bool NOT = false;

    private enum LogicOperator { NONE, AND, OR };
    [SerializeField]
    private LogicOperator logic = LogicOperator.NONE;
    [SerializeField]
    private Probe[] logicPartners;
    [SerializeField]
    LayerMask layerMask = 17312000;
    
    public bool getValue() {
        switch (logic) {
            case LogicOperator.AND:
                return getValues_AND();
            case LogicOperator.OR:
                return getValues_OR();
            default:
                return ping();
        }
    }
    private bool getValues_AND() {
        foreach (Probe p in logicPartners) {
            if (!p.getValue()) {
                return false;
            }
        }
        // AND needs every partner true plus this probe's own test; with no partners it reduces to
        // the own test.
        return ping();
    }
    private bool getValues_OR() {
        foreach (Probe p in logicPartners) {
            if (p.getValue()) {
                return true;
            }
        }
        // OR returns true on the first true partner, otherwise falls back to its own test.
        return ping();
    }
    private bool ping() {
        if (NOT) {
            return Physics2D.Linecast(transform.position, transform.position, layerMask).collider == null;
        }
        return Physics2D.Linecast(transform.position, transform.position, layerMask).collider != null;
    }
}
