/*
 * Wraps an EventHandler so that DoHandler can call it with this unit as sender and null arguments.
 */
using UnityEngine;


using System;




public class EventUnit

{

    public EventHandler eventHandler;

    public EventUnit(EventHandler eh)

    {

        this.eventHandler = eh;

    }

    public virtual void DoHandler()

    {

        if (this.eventHandler != null)

        {

            this.eventHandler(this, null);

        }


    }

}
