/*
 * Abstract base for web calls: subclasses give an endpoint URL, build a request body and handle
 * the reply.
 */
using UnityEngine;

public abstract class NetworkBase
{
    public bool m_bIsFinished;
    public bool m_bIsSuccess;

    public abstract string GetURL();
    public abstract string Request();
    public abstract void Receive(int nResultCode, string strResult, string strError);

    public NetworkBase()
    {
        this.m_bIsFinished = false;
        this.m_bIsSuccess = false;
    }
};
