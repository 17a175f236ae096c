/*
 * Lazily yields, one at a time, the owner panel's child controls of type T0 whose Bounds intersect
 * the owner's sw value. The nested enumerator serves as both the sequence and the cursor.
 * GetEnumerator hands out the instance itself on first use, MoveNext walks an OfType view of
 * Owner.Controls, and Dispose releases that view if the loop stops early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

public sealed partial class SelectablePanel : System.Windows.Forms.Panel, ISelectable {
private sealed class IntersectingControlEnumerator<T0> : System.Collections.Generic.IEnumerable<T0>, System.Collections.Generic.IEnumerator<T0>, System.Collections.IEnumerable, System.Collections.IEnumerator, System.IDisposable where T0 : System.Windows.Forms.Control {
/// <summary>
/// State codes: -2 not yet handed out, 0 ready to start, 1 scanning the source, 2 paused after
/// yielding a match, -1 finished or released.
/// </summary>
private int state;
private int initialThreadId;
public SelectablePanel Owner;
private T0 candidate;
private System.Collections.Generic.IEnumerator<T0> source;
private T0 current;
[System.Diagnostics.DebuggerHidden]
public IntersectingControlEnumerator(int initialState) {
this.state = initialState;
this.initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
}
[System.Diagnostics.DebuggerHidden]
System.Collections.Generic.IEnumerator<T0> System.Collections.Generic.IEnumerable<T0>.GetEnumerator() {
SelectablePanel.IntersectingControlEnumerator<T0> enumerator;
// The instance is reused only while still fresh (-2) and on the creating thread, so two loops
// never share one cursor. Otherwise a new enumerator starts at 0 with the same Owner.
if (System.Threading.Thread.CurrentThread.ManagedThreadId == this.initialThreadId && this.state == -2) {
this.state = 0;
enumerator = this;
}
else {
enumerator = new SelectablePanel.IntersectingControlEnumerator<T0>(0);
enumerator.Owner = this.Owner;
}
return enumerator;
}
[System.Diagnostics.DebuggerHidden]
System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
return ((System.Collections.Generic.IEnumerable<T0>)this).GetEnumerator();
}
bool System.Collections.IEnumerator.MoveNext() {
bool completed = false;
try {
switch (this.state) {
case 0:
// The state is set to -1 before the source opens, so a throw from OfType leaves the enumerator
// finished.
this.state = -1;
this.source = System.Linq.Enumerable.OfType<T0>(this.Owner.Controls).GetEnumerator();
this.state = 1;
break;
case 2:
this.state = 1;
break;
default:
completed = true;
return false;
}
while (this.source.MoveNext()) {
this.candidate = this.source.Current;
// Controls whose Bounds do not touch sw are skipped without being yielded.
if (!this.Owner.sw.IntersectsWith(this.candidate.Bounds)) {
continue;
}
this.current = this.candidate;
// State 2 makes the next MoveNext resume this same loop rather than reopening the source.
this.state = 2;
completed = true;
return true;
}
this.ReleaseSource();
completed = true;
return false;
}
finally {
// completed stays false only when an exception escaped, so the source is disposed before the
// exception propagates.
if (!completed) {
((System.IDisposable)this).Dispose();
}
}
}
T0 System.Collections.Generic.IEnumerator<T0>.Current {
[DebuggerHidden]
get {
return this.current;
}
}
[System.Diagnostics.DebuggerHidden]
void System.Collections.IEnumerator.Reset() {
throw new System.NotSupportedException();
}
void System.IDisposable.Dispose() {
// Only states 1 and 2 hold an open source, so disposing before start or after the end does
// nothing.
switch (this.state) {
case 1:
case 2:
try {
}
finally {
this.ReleaseSource();
}
break;
}
}
object System.Collections.IEnumerator.Current {
[System.Diagnostics.DebuggerHidden]
get {
return (object)this.current;
}
}
private void ReleaseSource() {
// Setting -1 first makes later MoveNext calls return false and a repeated Dispose a no-op.
this.state = -1;
if (this.source != null) {
this.source.Dispose();
}
}
}
}
