/*
 * Creates 35 inactive moles under a Mole Bank node and hands them out in turn. DequeueMoleAtPoint
 * moves the front mole to the back and activates it at the given point. The 36th request reuses
 * the first mole, whether or not it is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoleBank
{
    #region Properties
    private Queue<MoleBehaviour> _moleQueue = new Queue<MoleBehaviour>(); 
    #endregion

    public MoleBank(GameObject molePrefab)
    {
        Transform bankNode = new GameObject("Mole Bank").transform;

        for (int i = 0; i < 35; i++)
        {
            var mole = Object.Instantiate(molePrefab).GetComponent<MoleBehaviour>();
            mole.activation = false;
            mole.parent = bankNode;

            _moleQueue.Enqueue(mole);
        }
    }

    #region Function
    public MoleBehaviour DequeueMoleAtPoint(Vector3 position, MoleType moleType = MoleType.Normal, bool isHat = false)
    {
        MoleBehaviour mole = _moleQueue.Dequeue();
        _moleQueue.Enqueue(mole);

        mole.isHat = isHat;
        mole.moleType = moleType;
        mole.position = position;
        mole.activation = true;

        return mole;
    } 
    #endregion
}
