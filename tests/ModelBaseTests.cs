/*
 * Checks ModelBase through a small subclass and a bare instance. Property-change events carry the
 * calling property's name. Error messages build up per key, and dequeuing a key removes all of its
 * messages.
 */
using System;
using System.ComponentModel;
using Xunit;

namespace Jalleren.Net.Tests
{
    public class ModelBaseTests
    {
        class Person : ModelBase.ModelBase
        {
            String name;

            public String Name
            {
                get { return name; }
                // No name is passed, so the event must pick up the caller's member name, "Name".
                set { name = value; NotifyPropertyChanged(); }
            }
        }

        [Fact]
        public void NotifyPropertyChangedCarriesTheCallersName()
        {
            var person = new Person();
            PropertyChangedEventArgs raised = null;
            object sender = null;
            person.PropertyChanged += (s, e) => { sender = s; raised = e; };

            person.Name = "Ann";

            Assert.Same(person, sender);
            Assert.Equal("Name", raised.PropertyName);
        }

        [Fact]
        public void ErrorsAddUpPerFieldAndDequeueWhole()
        {
            var model = new ModelBase.ModelBase();
            Assert.False(model.HasError);

            model.EnqueueError("folder", "empty");
            model.EnqueueError("folder", "missing");
            model.EnqueueError("name", "too long");
            Assert.True(model.HasError);
            // Messages for one key keep their order of enqueueing.
            Assert.Equal(new[] { "empty", "missing" }, model.Errors["folder"]);

            model.DequeueError("folder");
            // Dequeuing a key that has no errors must not throw.
            model.DequeueError("unknown");
            Assert.False(model.Errors.ContainsKey("folder"));
            // "name" still has a message, so HasError stays true.
            Assert.True(model.HasError);

            model.DequeueError("name");
            Assert.False(model.HasError);
        }
    }
}
