/*
 * Publishers for events that carry three, four or six typed arguments, each built on
 * PublisherBase<T>. Each keeps its own multicast Action in a field that hides the base one.
 * Handlers reach that field through the onPublish event, through addDelegate when the delegate
 * casts to the matching Action type, or through addSubscription when the subscription exposes a
 * matching typed action; any other delegate is passed to the base class. publish runs the typed
 * handlers first and then the inherited parameterless _onVoid. Subscriptions pass validation only
 * if the base accepts them and they implement ISubscriptionOut or the matching generic
 * ISubscriptionOut.
 */
using System;

namespace EventsPlus
{
    public class PublisherBase<T, A, B, C> : PublisherBase<T>, IPublisherOut<A, B, C>
        where T : IRawSubscription
    {
        /// <summary>
        /// Declared with new, so this field is separate from the base class's _onPublish, and base
        /// code that reads its own field does not see handlers stored here.
        /// </summary>
        protected new Action<A, B, C> _onPublish;

        public PublisherBase() : base()
        {
        }

        public PublisherBase(string tTag) : base(tTag)
        {
        }

        /// <summary>
        /// A finalizer runs only when the garbage collector reclaims the object, so this does not
        /// detach handlers while the publisher is still in use.
        /// </summary>
        ~PublisherBase()
        {
            _onPublish = null;
        }

        /// <summary>
        /// A new array is built on every call, in argument order; for example PublisherBase&lt;T,
        /// int, string, float&gt; returns [int, string, float]. Changing the returned array does
        /// not affect later calls.
        /// </summary>
        public override Type[] typeArray
        {
            get { return new Type[] {typeof(A), typeof(B), typeof(C)}; }
        }

        public virtual event Action<A, B, C> onPublish
        {
            add
            {
                _onPublish += value;
            }
            remove
            {
                _onPublish -= value;
            }
        }

        /// <summary>
        /// Typed handlers run before _onVoid. If a handler throws, the remaining handlers in the
        /// chain and _onVoid are not called for this publish.
        /// </summary>
        public virtual void publish(A tA, B tB, C tC)
        {
            // Invoking a null delegate throws NullReferenceException, so an event with no handlers
            // is skipped.
            if (_onPublish != null)
            {
                _onPublish(tA, tB, tC);
            }

            if (_onVoid != null)
            {
                _onVoid();
            }
        }

        /// <summary>
        /// Returns true once the delegate is combined. Adding the same delegate twice makes it run
        /// twice per publish. A delegate of any other type goes to the base class, which decides
        /// the result.
        /// </summary>
        public override bool addDelegate(Delegate tDelegate)
        {
            var del = tDelegate as Action<A, B, C>;
            if (del != null)
            {
                _onPublish += del;
                return true;
            }

            return base.addDelegate(tDelegate);
        }

        /// <summary>
        /// Returns true whenever the delegate has the matching type, even if it was never
        /// registered; -= then leaves the chain unchanged.
        /// </summary>
        public override bool removeDelegate(Delegate tDelegate)
        {
            var del = tDelegate as Action<A, B, C>;
            if (del != null)
            {
                _onPublish -= del;
                return true;
            }

            return base.removeDelegate(tDelegate);
        }

        public override bool validateSubscription(ISubscription tSubscription, bool tIsSubscriberChecked = true)
        {
            // The non-generic ISubscriptionOut is accepted as well, which lets an argument-less
            // subscription attach to a typed publisher.
            return base.validateSubscription(tSubscription, tIsSubscriberChecked) &&
                   (tSubscription is ISubscriptionOut || tSubscription is ISubscriptionOut<A, B, C>);
        }

        /// <summary>
        /// The typed action is attached only after the base accepts the subscription, so a rejected
        /// subscription never lands in _onPublish.
        /// </summary>
        public override bool addSubscription(ISubscription tSubscription, bool tIsPreValidated = false)
        {
            if (base.addSubscription(tSubscription, tIsPreValidated))
            {
                // A subscription that implements only the non-generic ISubscriptionOut still
                // returns true, but no typed handler is added here.
                var sub = tSubscription as ISubscriptionOut<A, B, C>;
                if (sub != null)
                {
                    _onPublish += sub.action;
                }

                return true;
            }

            return false;
        }

        public override bool removeSubscription(ISubscription tSubscription)
        {
            // This mirrors addSubscription: the typed action is detached only if the base reports
            // that it removed the subscription.
            if (base.removeSubscription(tSubscription))
            {
                var sub = tSubscription as ISubscriptionOut<A, B, C>;
                if (sub != null)
                {
                    _onPublish -= sub.action;
                }

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Works like the three-argument publisher, with a fourth argument of type D added to every
    /// signature and type check.
    /// </summary>
    public class PublisherBase<T, A, B, C, D> : PublisherBase<T>, IPublisherOut<A, B, C, D>
        where T : IRawSubscription
    {
        protected new Action<A, B, C, D> _onPublish;

        public PublisherBase() : base()
        {
        }

        public PublisherBase(string tTag) : base(tTag)
        {
        }

        ~PublisherBase()
        {
            _onPublish = null;
        }

        public override Type[] typeArray
        {
            get { return new Type[] {typeof(A), typeof(B), typeof(C), typeof(D)}; }
        }

        public virtual event Action<A, B, C, D> onPublish
        {
            add
            {
                _onPublish += value;
            }
            remove
            {
                _onPublish -= value;
            }
        }

        /// <summary>
        /// Calls the four-argument handlers, then _onVoid, in the same order as the three-argument
        /// publish.
        /// </summary>
        public virtual void publish(A tA, B tB, C tC, D tD)
        {
            if (_onPublish != null)
            {
                _onPublish(tA, tB, tC, tD);
            }

            if (_onVoid != null)
            {
                _onVoid();
            }
        }

        public override bool addDelegate(Delegate tDelegate)
        {
            var del = tDelegate as Action<A, B, C, D>;
            if (del != null)
            {
                _onPublish += del;
                return true;
            }

            return base.addDelegate(tDelegate);
        }

        public override bool removeDelegate(Delegate tDelegate)
        {
            var del = tDelegate as Action<A, B, C, D>;
            if (del != null)
            {
                _onPublish -= del;
                return true;
            }

            return base.removeDelegate(tDelegate);
        }

        public override bool validateSubscription(ISubscription tSubscription, bool tIsSubscriberChecked = true)
        {
            // A generic subscription is accepted only if all four of its type arguments match this
            // publisher's exactly.
            return base.validateSubscription(tSubscription, tIsSubscriberChecked) &&
                   (tSubscription is ISubscriptionOut || tSubscription is ISubscriptionOut<A, B, C, D>);
        }

        public override bool addSubscription(ISubscription tSubscription, bool tIsPreValidated = false)
        {
            if (base.addSubscription(tSubscription, tIsPreValidated))
            {
                var sub = tSubscription as ISubscriptionOut<A, B, C, D>;
                if (sub != null)
                {
                    _onPublish += sub.action;
                }

                return true;
            }

            return false;
        }

        public override bool removeSubscription(ISubscription tSubscription)
        {
            if (base.removeSubscription(tSubscription))
            {
                var sub = tSubscription as ISubscriptionOut<A, B, C, D>;
                if (sub != null)
                {
                    _onPublish -= sub.action;
                }

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Works like the three-argument publisher, with six arguments. Arities five and above four are
    /// not declared here.
    /// </summary>
    public class PublisherBase<T, A, B, C, D, E, F> : PublisherBase<T>, IPublisherOut<A, B, C, D, E, F>
        where T : IRawSubscription
    {
        protected new Action<A, B, C, D, E, F> _onPublish;

        public PublisherBase() : base()
        {
        }

        public PublisherBase(string tTag) : base(tTag)
        {
        }

        ~PublisherBase()
        {
            _onPublish = null;
        }

        public override Type[] typeArray
        {
            get { return new Type[] {typeof(A), typeof(B), typeof(C), typeof(D), typeof(E), typeof(F)}; }
        }

        public virtual event Action<A, B, C, D, E, F> onPublish
        {
            add
            {
                _onPublish += value;
            }
            remove
            {
                _onPublish -= value;
            }
        }

        /// <summary>
        /// Calls the six-argument handlers, then _onVoid, in the same order as the other publish
        /// methods.
        /// </summary>
        public virtual void publish(A tA, B tB, C tC, D tD, E tE, F tF)
        {
            if (_onPublish != null)
            {
                _onPublish(tA, tB, tC, tD, tE, tF);
            }

            if (_onVoid != null)
            {
                _onVoid();
            }
        }

        public override bool addDelegate(Delegate tDelegate)
        {
            var del = tDelegate as Action<A, B, C, D, E, F>;
            if (del != null)
            {
                _onPublish += del;
                return true;
            }

            return base.addDelegate(tDelegate);
        }

        public override bool removeDelegate(Delegate tDelegate)
        {
            var del = tDelegate as Action<A, B, C, D, E, F>;
            if (del != null)
            {
                _onPublish -= del;
                return true;
            }

            return base.removeDelegate(tDelegate);
        }

        public override bool validateSubscription(ISubscription tSubscription, bool tIsSubscriberChecked = true)
        {
            // Accepts ISubscriptionOut or ISubscriptionOut<A, B, C, D, E, F>. A subscription with
            // a different arity fails this check even if the base accepts it.
            return base.validateSubscription(tSubscription, tIsSubscriberChecked) &&
                   (tSubscription is ISubscriptionOut || tSubscription is ISubscriptionOut<A, B, C, D, E, F>);
        }

        public override bool addSubscription(ISubscription tSubscription, bool tIsPreValidated = false)
        {
            if (base.addSubscription(tSubscription, tIsPreValidated))
            {
                var sub = tSubscription as ISubscriptionOut<A, B, C, D, E, F>;
                if (sub != null)
                {
                    _onPublish += sub.action;
                }

                return true;
            }

            return false;
        }

        public override bool removeSubscription(ISubscription tSubscription)
        {
            if (base.removeSubscription(tSubscription))
            {
                var sub = tSubscription as ISubscriptionOut<A, B, C, D, E, F>;
                if (sub != null)
                {
                    _onPublish -= sub.action;
                }

                return true;
            }

            return false;
        }
    }
}
