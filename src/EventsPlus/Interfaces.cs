/*
 * Contracts for the EventsPlus messaging. A publisher has a tagHash and adds or removes
 * subscriptions, a subscription links one subscriber with one publisher and exposes the action to
 * call, and a raw request can create itself and register on a subscriber. The IPublisherOut and
 * ISubscriptionOut families repeat one shape for one to six values, and ISubscriptionOut without
 * type arguments carries a parameterless Action.
 */
using System;
using System.Collections.Generic;

namespace EventsPlus
{
	public interface IRequest
	{
		bool removeTag (int tTag);
	}
	
	public interface IRequestOut<A> : IRequest
	{
		Action<A> action { get; }
	}
	
	public interface IRawRequest
	{
		bool createAndRegister (ISubscriber tSubscriber);
	}
	
	public interface ISubscriber
	{
		bool addRequest (IRequest tRequest);
	}
	
	public interface ISubscriber<T> : ISubscriber where T : IRawRequest
	{
		/// <summary>
		/// Write-only: the subscriber can be handed its raw requests but does not expose them
		/// through this interface.
		/// </summary>
		List<T> rawRequests { set; }
	}
	
	public interface IRawSubscription
	{
	}
	
	public interface IPublisher
	{
		int tagHash { get; }
		
		/// <summary>
		/// tIsPreValidated lets a caller that has already validated the subscription say so; the
		/// publishers in this namespace pass it straight to their base class.
		/// </summary>
		bool addSubscription (ISubscription tSubscription, bool tIsPreValidated);
		
		bool removeSubscription (ISubscription tSubscription);
	}
	
	public interface IPublisherOut<A> : IPublisher
	{
		void publish (A tA);
	}
	
	public interface IPublisherOut<A, B> : IPublisher
	{
		void publish (A tA, B tB);
	}
	
	public interface IPublisherOut<A, B, C> : IPublisher
	{
		void publish (A tA, B tB, C tC);
	}
	
	public interface IPublisherOut<A, B, C, D> : IPublisher
	{
		void publish (A tA, B tB, C tC, D tD);
	}
	
	public interface IPublisherOut<A, B, C, D, E> : IPublisher
	{
		void publish (A tA, B tB, C tC, D tD, E tE);
	}
	
	public interface IPublisherOut<A, B, C, D, E, F> : IPublisher
	{
		void publish (A tA, B tB, C tC, D tD, E tE, F tF);
	}
	
	public interface ISubscription
	{
		ISubscriber subscriber { get; }
		
		IPublisher publisher { get; }
	}
	
	public interface ISubscriptionOut : ISubscription
	{
		Action action { get; }
	}
	
	public interface ISubscriptionOut<A> : ISubscription
	{
		Action<A> action { get; }
	}
	
	public interface ISubscriptionOut<A, B> : ISubscription
	{
		Action<A, B> action { get; }
	}
	
	public interface ISubscriptionOut<A, B, C> : ISubscription
	{
		Action<A, B, C> action { get; }
	}
	
	public interface ISubscriptionOut<A, B, C, D> : ISubscription
	{
		Action<A, B, C, D> action { get; }
	}
	
	public interface ISubscriptionOut<A, B, C, D, E> : ISubscription
	{
		Action<A, B, C, D, E> action { get; }
	}
	
	public interface ISubscriptionOut<A, B, C, D, E, F> : ISubscription
	{
		Action<A, B, C, D, E, F> action { get; }
	}
}
