/*
 * Keeps an ordered list of line items, each with a category, a separation rule, a selection logic
 * type and an integer Position, together with an id and a name. Items are stored in the unordered
 * set _lineItems. LineItems builds a list sorted by Position on first read and caches it in
 * _sortedList. Add, Insert, Move and Remove each clear that cache when they change the set and
 * raise a LineItems change notification. Only the id, the name and the sorted list are data
 * members, and OnSerializing refreshes that list from the set before it is written.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using System.Globalization;
using System.Linq.Expressions;
using MediaLoader.Model.Policies;

namespace MediaLoader.Model
{
  [DataContract]
  public class Clockwheel : INotifyPropertyChanged, IClockwheel
  {
    private const string DEFAULT_CLOCKWHEEL = "Default";
    /// <summary>
    /// Backing delegate for PropertyChanged; the add and remove accessors update it without a lock.
    /// </summary>
    private PropertyChangedEventHandler PropertyChangedEvent;

    [DataMember(Name = "ClockwheelId")]
    private Guid _clockwheelId;
    [DataMember(Name = "Name")]
    private string _name;

    [DataMember(Name = "ClockwheelLineItem")]
    private IList<ClockwheelLineItem> _sortedList;

    private ISet<IClockwheelLineItem> _lineItems;
    private long _stationReferenceId;

    public virtual event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        PropertyChangedEventHandler previousHandler;
        PropertyChangedEventHandler currentHandler = PropertyChangedEvent;

        // Compare-and-swap loop: the new delegate is stored only if the field still holds the
        // value read; if another thread changed it in the meantime, the loop retries from that
        // newer value.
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

    private void RaisePropertyChanged<T>(Expression<Func<T>> expression)
    {
      // The expression must be a member access such as () => Name, because its member name is sent
      // as the property name.
      if (PropertyChangedEvent != null)
      {
        var propNameExpr = expression.Body as MemberExpression;
        PropertyChangedEvent(this, new PropertyChangedEventArgs(propNameExpr.Member.Name));
      }
    }

    public override bool Equals(object obj)
    {
      bool equal = false;

      if (object.ReferenceEquals(this, obj))
      {
        equal = true;
      }
      else if (obj == null)
      {
        equal = false;
      }
      else if (ClockwheelId == Guid.Empty) //If object is transient, same instance must be used to be equal
      {
        equal = false;
      }
      else if (obj is IClockwheel && ClockwheelId == ((IClockwheel)obj).ClockwheelId)
      {
        equal = true;
      }

      return equal;
    }

    /// <summary>
    /// Hashing follows Equals: it uses the id when one is set and instance identity while the id is
    /// empty.
    /// </summary>
    public override int GetHashCode()
    {
      if (ClockwheelId != Guid.Empty)
        return ClockwheelId.GetHashCode();

      return base.GetHashCode();
    }

    protected Clockwheel()
    {
      // Starting station reference id; Add and Insert copy the current value into each new item.
      _stationReferenceId = 1;
    }

    public Clockwheel(IEnumerable<IClockwheelLineItem> items)
      : this()
    {
      // Items that the set judges equal collapse into one entry.
      _lineItems = new HashSet<IClockwheelLineItem>(items.ToList());      
    }

    public virtual Guid ClockwheelId
    {
      get { return _clockwheelId; }
      set
      {
        _clockwheelId = value;   
      }
    }

    public virtual string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // Assigning the current name does nothing, even when renaming is not allowed; any other
        // value is checked against the validator using the name as it stands now.
        if (_name != value)
        {
          if (CanRename())
          {
            _name = value.TrimConstrainStringLength(100);
            RaisePropertyChanged(() => Name);
          }
          else
            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "The Name property is readonly for: {0}", _name));
        }
      }
    }

    private void SortLineItems()
    {
      // Cast throws if the set holds an IClockwheelLineItem that is not a ClockwheelLineItem;
      // items with equal Position keep the set's enumeration order.
      _sortedList = _lineItems.Cast<ClockwheelLineItem>().OrderBy(x => x.Position).ToList();
    }

    public virtual IEnumerable<IClockwheelLineItem> LineItems
    {
      get
      {
        if (_sortedList == null)
        {
          SortLineItems();
        }

        return _sortedList.Cast<IClockwheelLineItem>();
      }      
    }

    public virtual void Remove(IClockwheelLineItem entry)
    {
      // Entries of another type, or entries not in the set, are ignored without a notification.
      var item = entry as ClockwheelLineItem;

      if (item != null)
      {
        if(_lineItems.Remove(item))
        {
          _sortedList = null;
          RaisePropertyChanged(() => LineItems);
        }
      }
    }

    public virtual IClockwheelLineItem Add(ICategoryReadOnly category, ISeparationRule separationRuleInfo, SelectionLogicType selectionLogicType)
    {
      var position = 0;

      // The new item goes after the highest Position, not after the count: positions 0, 1 and 4
      // give 5, and an empty wheel gives 0.
      if (_lineItems.Count > 0)
        position = _lineItems.Cast<ClockwheelLineItem>().Max(x => x.Position) + 1;

      var result = new ClockwheelLineItem
        {
          Category = category, 
          SelectionLogicType = selectionLogicType,
          SeparationRule = separationRuleInfo, 
          Position = position, 
          StationReferenceId = this.StationReferenceId
        };

      _lineItems.Add(result);
      _sortedList = null;
      RaisePropertyChanged(() => LineItems);

      return result;
    }

    public virtual IClockwheelLineItem Insert(int index, ICategoryReadOnly category, ISeparationRule separationRuleInfo, SelectionLogicType selectionLogicType)
    {
      var result = new ClockwheelLineItem
      {
        Category = category,
        SelectionLogicType = selectionLogicType,
        SeparationRule = separationRuleInfo,
        Position = ShiftPositions(index),
        StationReferenceId = this.StationReferenceId
      };

      _lineItems.Add(result);
      _sortedList = null;
      RaisePropertyChanged(() => LineItems);

      return result;
    }

    public virtual void Move(int index, IClockwheelLineItem entry)
    {
      if (entry == null) { throw new ArgumentNullException("entry"); }

      // An entry of another type throws ItemNotFoundException, but a ClockwheelLineItem that is
      // not in the set is ignored.
      var item = entry as ClockwheelLineItem;
      if(item != null)
      {
        // The item is removed before shifting, so its own Position is not moved and the index
        // counts only the other items.
        if (_lineItems.Remove(item))
        {
          item.Position = ShiftPositions(index);
          _lineItems.Add(item);
          _sortedList = null;
          RaisePropertyChanged(() => LineItems);
        }
      }
      else
        throw new ItemNotFoundException("LineItem not found");
    }

    public virtual long StationReferenceId
    {
      get { return _stationReferenceId; }
      set
      {
        _stationReferenceId = value;
      }
    }

    /// <summary>
    /// Both checks pass the current name to ClockwheelCanEditValidator, which decides whether this
    /// wheel may be edited.
    /// </summary>
    public virtual bool CanRename()
    {
      return ClockwheelCanEditValidator.CanRename(this.Name);
    }

    public virtual bool CanRemove()
    {
      return ClockwheelCanEditValidator.CanRemove(this.Name);
    }

    /// <summary>
    /// Shifts starting from the index by 1
    /// </summary>
    /// <param name="index"></param>
    /// <returns>Position of shifted index</returns>
    private int ShiftPositions(int index)
    {
      var pos = 0;
      // Clearing the cache forces LineItems to sort again, so the index applies to the current
      // order.
      _sortedList = null;

      var items = LineItems.Cast<ClockwheelLineItem>().ToList();
      if (items.Count > 0)
        pos = items.Max(x => x.Position) + 1;

      // Example: with positions 0, 1 and 2 and an index of 1, the items at 1 and 2 become 2 and 3,
      // and 1 is returned. An index at or past the count shifts nothing and returns the highest
      // Position plus 1, or 0 when there are no items. A negative index makes Skip return every
      // item.
      var skipped = items.Skip(index).ToList();
      if (skipped.Count > 0)
      {
        pos = skipped[0].Position;
        foreach (var item in skipped)
        {
          item.Position++;
        }
      }
      return pos;
    }

    [OnSerializing]
    internal void OnSerializing(StreamingContext context)
    {
      // If the set is missing, it is rebuilt from the sorted list, or as an empty set, so that
      // sorting can run.
      if (_lineItems == null)
        _lineItems = new HashSet<IClockwheelLineItem>((_sortedList ?? new List<ClockwheelLineItem>()).Cast<IClockwheelLineItem>().ToList());
      this.SortLineItems();
    }
  }
}
