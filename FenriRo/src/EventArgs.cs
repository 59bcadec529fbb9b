/*
 * Generic event argument carrying one value of type T, which is fixed at construction because its
 * setter is private.
 */
using System;

using FenriRo.Models;
using FenriRo.Pages;
using ImageFromXamarinUI;

using Xamarin.Forms;
using Xamarin.Essentials;


using System.Reactive;
using System.Reactive.Linq;


namespace FenriRo
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
