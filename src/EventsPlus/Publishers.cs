/*
 * Adds typed values to PublisherBase<T>. Each class keeps its own Action field for its value
 * types, and publish calls that field and then the inherited _onVoid. The delegate and
 * subscription methods try the typed path first and otherwise defer to the base class.
 * addSubscription and removeSubscription let the base class decide and keep its records, and only
 * when it succeeds do they attach or detach a typed subscription's action. A subscription whose
 * action has no parameters also passes validation, but these classes do not attach it.
 */
using System;

namespace EventsPlus
{
	/// <summary>
	/// One-value publisher, the one field and property requests subscribe to. Same rules as the
	/// three-value class: a separate typed delegate, typed handlers first, then _onVoid.
	/// </summary>
	public class PublisherBase<T, A> : PublisherBase<T>, IPublisherOut<A> where T : IRawSubscription
	{
		/// <summary>
		/// `new` hides the base field, so base-class code keeps reading its own field and handlers
		/// added here run only through this class's publish.
		/// </summary>
		protected new Action<A> _onPublish;
		
		public PublisherBase () : base ()
		{
		}
		
		public PublisherBase (string tTag) : base (tTag)
		{
		}
		
		/// <summary>
		/// Lists the value types in order; PublisherBase&lt;T, int&gt; gives { typeof(int) }.
		/// </summary>
		public override Type[] typeArray {
			get {
				return new Type[] { typeof (A) };
			}
		}
		
		public virtual event Action<A> onPublish {
			add {
				_onPublish += value;
			}
			remove {
				_onPublish -= value;
			}
		}
		
		public virtual void publish (A tA)
		{
			if (_onPublish != null) {
				_onPublish (tA);
			}
			
			// Runs after the typed handlers, so within one publish every typed handler has already
			// run when parameterless handlers are called.
			if (_onVoid != null) {
				_onVoid ();
			}
		}
		
		public override bool addDelegate (Delegate tDelegate)
		{
			// `as` gives null for any other delegate type, which then falls through to the base
			// class.
			var lDelegate = tDelegate as Action<A>;
			if (lDelegate != null) {
				_onPublish += lDelegate;
				return true;
			}
			
			return base.addDelegate (tDelegate);
		}
		
		public override bool removeDelegate (Delegate tDelegate)
		{
			var lDelegate = tDelegate as Action<A>;
			if (lDelegate != null) {
				_onPublish -= lDelegate;
				return true;
			}
			
			return base.removeDelegate (tDelegate);
		}
		
		public override bool validateSubscription (ISubscription tSubscription, bool tIsSubscriberChecked = true)
		{
			// && stops at a failed base check; otherwise the subscription must either be
			// parameterless or take exactly A.
			return base.validateSubscription (tSubscription, tIsSubscriberChecked) &&
				(tSubscription is ISubscriptionOut || tSubscription is ISubscriptionOut<A>);
		}
		
		public override bool addSubscription (ISubscription tSubscription, bool tIsPreValidated = false)
		{
			if (base.addSubscription (tSubscription, tIsPreValidated)) {
				// The result follows the base call alone; a parameterless subscription gets true
				// here without touching _onPublish.
				var lSubscription = tSubscription as ISubscriptionOut<A>;
				if (lSubscription != null) {
					_onPublish += lSubscription.action;
				}
				
				return true;
			}
			
			return false;
		}
		
		public override bool removeSubscription (ISubscription tSubscription)
		{
			// Detaching only after the base removal succeeds keeps _onPublish in step with the
			// base class's records, mirroring addSubscription.
			if (base.removeSubscription (tSubscription)) {
				var lSubscription = tSubscription as ISubscriptionOut<A>;
				if (lSubscription != null) {
					_onPublish -= lSubscription.action;
				}
				
				return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Two-value publisher, for methods that take two values.
	/// </summary>
	public class PublisherBase<T, A, B> : PublisherBase<T>, IPublisherOut<A, B> where T : IRawSubscription
	{
		protected new Action<A, B> _onPublish;
		
		public PublisherBase () : base ()
		{
		}
		
		public PublisherBase (string tTag) : base (tTag)
		{
		}
		
		public override Type[] typeArray {
			get {
				return new Type[] { typeof (A), typeof (B) };
			}
		}
		
		public virtual event Action<A, B> onPublish {
			add {
				_onPublish += value;
			}
			remove {
				_onPublish -= value;
			}
		}
		
		public virtual void publish (A tA, B tB)
		{
			if (_onPublish != null) {
				_onPublish (tA, tB);
			}
			
			if (_onVoid != null) {
				_onVoid ();
			}
		}
		
		public override bool addDelegate (Delegate tDelegate)
		{
			var lDelegate = tDelegate as Action<A, B>;
			if (lDelegate != null) {
				_onPublish += lDelegate;
				return true;
			}
			
			return base.addDelegate (tDelegate);
		}
		
		public override bool removeDelegate (Delegate tDelegate)
		{
			var lDelegate = tDelegate as Action<A, B>;
			if (lDelegate != null) {
				_onPublish -= lDelegate;
				return true;
			}
			
			return base.removeDelegate (tDelegate);
		}
		
		public override bool validateSubscription (ISubscription tSubscription, bool tIsSubscriberChecked = true)
		{
			// Order matters: a PublisherBase<T, int, string> rejects an ISubscriptionOut<string,
			// int>.
			return base.validateSubscription (tSubscription, tIsSubscriberChecked) &&
				(tSubscription is ISubscriptionOut || tSubscription is ISubscriptionOut<A, B>);
		}
		
		public override bool addSubscription (ISubscription tSubscription, bool tIsPreValidated = false)
		{
			if (base.addSubscription (tSubscription, tIsPreValidated)) {
				var lSubscription = tSubscription as ISubscriptionOut<A, B>;
				if (lSubscription != null) {
					_onPublish += lSubscription.action;
				}
				
				return true;
			}
			
			return false;
		}
		
		public override bool removeSubscription (ISubscription tSubscription)
		{
			if (base.removeSubscription (tSubscription)) {
				var lSubscription = tSubscription as ISubscriptionOut<A, B>;
				if (lSubscription != null) {
					_onPublish -= lSubscription.action;
				}
				
				return true;
			}
			
			return false;
		}
	}
}
