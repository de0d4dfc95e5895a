/*
 * Stores a Unity object, an encoded member description and a list of tags, and turns them at
 * runtime into a typed IRequest through reflection. createRequest decodes the description with
 * Utility.ReadReflectionData into a member kind, a name and parameter types. It looks that member
 * up on the target's runtime type, wraps it in a delegate and builds the Request generic whose
 * type arguments match the member. createAndRegister passes the result to the subscriber. A
 * missing target, subscriber or tag, a failed decode or an unsupported arity all yield null.
 */
using System;
using Reflection = System.Reflection;
using System.Collections.Generic;
using UnityEngine;

namespace EventsPlus
{
    [Serializable]
    public class RawRequest : IRawRequest
    {
        /// <summary>
        /// SerializeField makes Unity serialize these protected fields, so they are normally set in
        /// the inspector or loaded data rather than in code.
        /// </summary>
        [SerializeField]
        protected UnityEngine.Object _target;

        [SerializeField]
        protected string _targetMethod;

        [SerializeField]
        protected List<string> _tags;

        public RawRequest()
        {
        }

        public virtual UnityEngine.Object target
        {
            get { return _target; }
        }

        public virtual string targetMethod
        {
            get { return _targetMethod; }
        }

        public virtual List<string> tags
        {
            get { return _tags; }
        }

        public virtual bool createAndRegister(ISubscriber tSubscriber)
        {
            // A null subscriber returns false without building a request. If createRequest returns
            // null, that null is still passed to addRequest, and the result depends on the
            // subscriber.
            return tSubscriber != null && tSubscriber.addRequest(createRequest(tSubscriber));
        }

        public virtual IRequest createRequest(ISubscriber tSubscriber)
        {
            // A null or empty tag list yields no request, so every request built here carries at
            // least one tag.
            if (tSubscriber != null && _target != null && _tags != null && _tags.Count > 0)
            {
                InfoType infoType;
                string name;
                Type[] parameterTypes;
                if (Utility.ReadReflectionData(_targetMethod, out infoType, out name, out parameterTypes))
                {
                    // Only fields, properties and methods are handled; any other decoded kind
                    // falls through to return null.
                    switch(infoType)
                    {
                        case InfoType.Field:
                            // GetField and GetProperty with only a name search public members of
                            // the target's runtime type, not of the declared type.
                            return createRequest(tSubscriber, _target.GetType().GetField(name));
                        case InfoType.Property:
                            return createRequest(tSubscriber, _target.GetType().GetProperty(name));
                        case InfoType.Method:
                            return createRequest(tSubscriber, _target.GetType().GetMethod(name, parameterTypes), parameterTypes);
                    }
                }
            }

            return null;
        }

        protected virtual IRequest createRequest(ISubscriber tSubscriber, Reflection.FieldInfo tFieldInfo)
        {
            var del = Utility.CreateDelegate(_target, tFieldInfo);
            if (del != null)
            {
                // The request type follows the field's type; for example, an int field gives
                // Request<int>, constructed with (subscriber, tags, delegate).
                return Activator.CreateInstance(typeof(Request<>).MakeGenericType(tFieldInfo.FieldType), tSubscriber, _tags, del) as IRequest;
            }
            return null;
        }

        protected virtual IRequest createRequest(ISubscriber tSubscriber, Reflection.PropertyInfo tPropertyInfo)
        {
            var del = Utility.CreateDelegate(_target, tPropertyInfo);
            if (del != null)
            {
                return Activator.CreateInstance(typeof(Request<>).MakeGenericType(tPropertyInfo.PropertyType), tSubscriber, _tags, del) as IRequest;
            }
            return null;
        }

        protected virtual IRequest createRequest(ISubscriber tSubscriber, Reflection.MethodInfo tMethodInfo, Type[] tParameterTypes)
        {
            // Null parameter types count as zero parameters and produce the non-generic Request.
            var length = tParameterTypes == null ? 0 : tParameterTypes.Length;
            // Request types exist for zero to six arguments; a method with seven or more
            // parameters returns null before any delegate is created.
            if (length <= 6)
            {
                // Utility's action and func factories are both passed in; which one applies is
                // decided inside Utility.CreateDelegate.
                var del = Utility.CreateDelegate(_target, tMethodInfo, tParameterTypes, Utility.CreateActionDelegate, Utility.CreateFuncDelegate);
                if (del != null)
                {
                    // The parameter count picks the open generic, which is then closed over the
                    // parameter types in order; for example, (int, string) gives Request<int,
                    // string>.
                    switch(length)
                    {
                        case 0:
                            return Activator.CreateInstance(typeof(Request), tSubscriber, _tags, del) as IRequest;
                        case 1:
                            return Activator.CreateInstance(typeof(Request<>).MakeGenericType(tParameterTypes), tSubscriber, _tags, del) as IRequest;
                        case 2:
                            return Activator.CreateInstance(typeof(Request<,>).MakeGenericType(tParameterTypes), tSubscriber, _tags, del) as IRequest;
                        case 3:
                            return Activator.CreateInstance(typeof(Request<,,>).MakeGenericType(tParameterTypes), tSubscriber, _tags, del) as IRequest;
                        case 4:
                            return Activator.CreateInstance(typeof(Request<,,,>).MakeGenericType(tParameterTypes), tSubscriber, _tags, del) as IRequest;
                        case 5:
                            return Activator.CreateInstance(typeof(Request<,,,,>).MakeGenericType(tParameterTypes), tSubscriber, _tags, del) as IRequest;
                        case 6:
                            return Activator.CreateInstance(typeof(Request<,,,,,>).MakeGenericType(tParameterTypes), tSubscriber, _tags, del) as IRequest;
                    }
                }
            }
            return null;
        }
    }
}
