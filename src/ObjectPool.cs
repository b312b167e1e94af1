/*
 * Keeps prebuilt, inactive GameObjects of one type and lends them out as a stack.
 * m_currentPosition indexes the next object to hand out: GetNext moves it down and Return moves it
 * up. When nothing is left, GetNext makes a fresh object. When a return arrives while the pool is
 * full, the array grows by one. Held objects are parented under a container and parked at
 * positions set by their type and slot.
 */
using UnityEngine;
using System;
public class ObjectPool {

    private GameObjectType Type;
    private GameObject[] m_pool;
    private int m_poolSize;
    private int m_currentPosition;
    private bool m_isInit;
    private GameObject m_poolContainer;
    public ObjectPool(GameObjectType type, GameObject parent, int sizeOfPool)
  {
        Init(type, parent, sizeOfPool);
  }
    public void Init(GameObjectType type, GameObject parent, int sizeOfPool)
    {
        if (m_isInit)
        {
            ResizePool(sizeOfPool);
        }

        m_poolContainer = parent;
        Type = type;
        m_poolSize = sizeOfPool;
        m_pool = new GameObject[m_poolSize];
        // The pool starts full: with size 4 the top index is 3, and four GetNext calls bring it to
        // -1.
        m_currentPosition = GetPoolMax();
        
            for (int i = 0; i < m_poolSize; i++)
            {
                m_pool[i] = GameObjectManager.Instance.CreateGameObject(Type, true);
                m_pool[i].name = Type + " " + Convert.ToString(i);

                //Note: This sets the object parent and does not actually instantiate a new object
                m_pool[i].transform.parent = m_poolContainer.transform;
                
                m_pool[i].SetActive(false);
            }

        m_isInit = true;
    }
    public void ResizePool(int size)
    {
        // Shrinking is refused, so a smaller size leaves the array as it is.
        if (size < m_poolSize)
        {
            return;
        }
        Array.Resize(ref m_pool,size);

        for (int i = 0; i < m_poolSize; i++)
        {
            if (m_pool[i] != null)
                continue;
            m_pool[i] = GameObjectManager.Instance.CreateGameObject(Type, true);
            m_pool[i].name = Type + " " + Convert.ToString(i);

            //Note: This sets the object parent and does not actually instantiate a new object
            m_pool[i].transform.parent = m_poolContainer.transform;

            m_pool[i].SetActive(false);
        }
    }
    public void Reset()
    {

        for (int i = 0; i < m_poolSize; i++)
        {
            // A null slot ends the walk and cuts m_poolSize to that index, so later loops see only
            // the filled slots.
            if(m_pool[i] == null)
            {
                m_poolSize = i;
                break;
            }
            
            GameObjectManager.Instance.DisableObject(m_pool[i]);
            MoveToPoolLocation(m_pool[i], i);
        }
    }
    
    private void MoveToPoolLocation(GameObject gob, int indexInPool)
    {

        Attribute<GameObjectType> attType = GameObjectManager.Instance.GetAttribute<GameObjectType>(gob,AttributeKeys.OBJECT_TYPE);
        int type = (int)attType.Value;
        // Example: an object whose type value is 2, in slot 3, goes to x = 2 * POOL_POSITION.x and
        // y = -30, so each type gets its own column.
        gob.transform.position = new Vector3(Settings.POOL_POSITION.x * type, -10f * indexInPool, Settings.POOL_POSITION.z);
    }
    public void CleanUp()
    {
        // Only slots 0 up to m_currentPosition are destroyed, which are the objects the pool
        // currently holds.
        for (int i = 0; i <= m_currentPosition; i++)
        {

            GameObject.Destroy(m_pool[i]);
        }
    }

	public int GetPoolMax () {
		return m_poolSize - 1;
	}

    public bool isPoolEmpty()
    {
        return m_currentPosition < 0;
    }

    public bool isPoolFull()
    {
        return m_currentPosition == GetPoolMax(); 
    }
    public GameObject GetNext()
    {
        if (isPoolEmpty())
        {

            Array.Resize(ref m_pool, m_poolSize + 1);
            GameObjectManager objManager = GameObjectManager.Instance;
           
            GameObject obj = m_pool[m_poolSize];
            
            obj = objManager.CreateGameObject(Type, true);
            obj.name = Type + " " + Convert.ToString(m_poolSize);
            obj.transform.parent = null;
            obj.transform.position = Vector3.zero;
            GameObjectManager.Instance.EnableObject(obj);
            m_poolSize++;
            return obj;

        }

        GameObject objToReturn = m_pool[m_currentPosition];
        // A null slot hands null back to the caller instead of making a replacement.
        if (objToReturn == null)
            return null;

        objToReturn.transform.position = Vector3.zero;
        objToReturn.SetActive(true);
        GameObjectManager.Instance.EnableObject(objToReturn);
        m_currentPosition--;
        objToReturn.transform.parent = null;

        return objToReturn;


    }

    public void Return(GameObject objectToPool)
    {
        
        if(isPoolFull())
        {

            Array.Resize(ref m_pool, m_poolSize+1);
            m_poolSize++;
        }
        

        GameObjectManager.Instance.DisableObject(objectToPool);
        // The index is raised first, so the returned object goes into the slot just above the
        // current top.
        m_currentPosition++;
        MoveToPoolLocation(objectToPool, m_currentPosition);

        m_pool[m_currentPosition] = objectToPool;

        
        //Note: This sets the object parent and does not actually instantiate a new object
        objectToPool.transform.parent = m_poolContainer.transform;
        objectToPool.SetActive(false);
    }
}
