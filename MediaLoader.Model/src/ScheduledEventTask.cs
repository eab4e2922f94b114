/*
 * Pairs a task with a double sort value under a Guid id, and raises a change notification when the
 * id, the task or the sort value is given a different value. These three properties are data
 * members. StationReferenceId is not a data member and raises no notification. Equality uses the
 * id, and an instance with an empty id is equal only to itself.
 */
using DorlaBex.MediaLoader.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;

namespace MediaLoader.Model
{

  [DataContract]
  public class ScheduledEventTask : INotifyPropertyChanged, IScheduledEventTask
  {
    private PropertyChangedEventHandler PropertyChangedEvent;
    
    private Guid _scheduledEventTaskId;
    private ITaskReadOnly _task;
    private double _sortValue;
    private long _stationReferenceId;
    
    public virtual event PropertyChangedEventHandler PropertyChanged
    {
      // Same compare-and-swap loop as Clockwheel, so handlers can be added and removed from
      // several threads without a lock.
      add
      {
        PropertyChangedEventHandler previousHandler;
        PropertyChangedEventHandler currentHandler = PropertyChangedEvent;

        do
        {
          previousHandler = currentHandler;
          PropertyChangedEventHandler combinedHandler = (PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
          currentHandler = Interlocked.CompareExchange(ref PropertyChangedEvent, combinedHandler, previousHandler);
        } while (currentHandler != previousHandler);
      }
      remove
      {
        PropertyChangedEventHandler previousHandler;
        PropertyChangedEventHandler currentHandler = PropertyChangedEvent;

        do
        {
          previousHandler = currentHandler;
          PropertyChangedEventHandler combinedHandler = (PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
          currentHandler = Interlocked.CompareExchange(ref PropertyChangedEvent, combinedHandler, previousHandler);
        } while (currentHandler != previousHandler);
      }
    }

    [DataMember]
    public virtual Guid ScheduledEventTaskId
    {
      get { return _scheduledEventTaskId; }
      set
      {
        if (_scheduledEventTaskId != value)
        {
          _scheduledEventTaskId = value;
          this.RaisePropertyChanged(PropertyChangedEvent, () => ScheduledEventTaskId);
        }
      }
    }
    [DataMember]
    public virtual ITaskReadOnly Task
    {
      get { return _task; }
      set
      {
        // For an interface-typed field this is a reference comparison, so a distinct but
        // equivalent task still counts as a change.
        if (_task != value)
        {
          _task = value;
          this.RaisePropertyChanged(PropertyChangedEvent, () => this.Task);
        }
      }
    }
    [DataMember]
    public virtual double SortValue
    {
      get
      {
        return _sortValue;
      }
      set
      {
        // An exact double comparison: assigning NaN always raises a notification, because NaN
        // never equals itself.
        if (_sortValue != value)
        {
          _sortValue = value;
          this.RaisePropertyChanged(PropertyChangedEvent, () => SortValue);
        }
      }
    }

    public virtual long StationReferenceId
    {
      get { return _stationReferenceId; }
      set
      {
        _stationReferenceId = value;
      }
    }

    public override bool Equals(object obj)
    {
      // If parameter is null, return false.
      if (Object.ReferenceEquals(obj, null))
      {
        return false;
      }

      // Optimization for a common success case.
      if (Object.ReferenceEquals(this, obj))
      {
        return true;
      }

      // Accepts this class and any subclass, but not other IScheduledEventTask implementations.
      var otherObj = obj as ScheduledEventTask;
      if (otherObj == null)
        return false;


      // Two distinct instances with an empty id are never equal, even if their other fields match.
      if (this.ScheduledEventTaskId != Guid.Empty &&
          this.ScheduledEventTaskId == otherObj.ScheduledEventTaskId)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Hashing follows Equals: it uses the id when one is set and instance identity while the id is
    /// empty.
    /// </summary>
    public override int GetHashCode()
    {
      if (ScheduledEventTaskId != Guid.Empty)
        return ScheduledEventTaskId.GetHashCode();

      return base.GetHashCode();
    }



  }
}
