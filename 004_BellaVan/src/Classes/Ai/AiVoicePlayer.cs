using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BellaVan.Classes.Ai
{
    /*
     * Speaks an answer sentence by sentence. Every clip is requested up front, and each
     * one plays as soon as it has arrived and the ones before it are done. WAV clips
     * stream through one open waveOut device; any other clip is played as mp3 through
     * Windows' own player. Stopping cancels the clip being played and the ones still
     * waiting.
     *
     * The started callback reports the delay from the request to the first sound.
     */
    internal sealed class AiVoicePlayer : IDisposable
    {
        private readonly object gate = new object();
        private CancellationTokenSource cancel;
        private SynchronizationContext ui;

        public void Play(AiSettings s, string text, Action<int> started, Action<Exception> done)
        {
            CancellationTokenSource job = new CancellationTokenSource();
            // A new answer cancels the previous one, and only the latest token is kept. ui is null
            // when Play is called off a UI thread.
            lock (gate) { if (cancel != null) cancel.Cancel(); cancel = job; ui = SynchronizationContext.Current; }

            SynchronizationContext context = ui;
            // A background thread, so a playing answer does not keep the process alive.
            new Thread(() => Run(s, text, job.Token, context, started, done)) { IsBackground = true, Name = "iHesab voice" }.Start();
        }

        public void Stop()
        {
            lock (gate) { if (cancel != null) cancel.Cancel(); cancel = null; }
        }

        public void Dispose()
        {
            Stop();
        }

        private static void Run(AiSettings s, string text, CancellationToken token, SynchronizationContext ui,
            Action<int> started, Action<Exception> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            Exception fault = null;

            try
            {
                List<AiVoicePart> parts = clsAiVoice.Parts(s, text);
                // With no parts this returns from the method, so done is not called.
                if (parts.Count == 0) return;

                // Every clip is requested before the first plays, so later ones arrive during
                // playback.
                List<Task<byte[]>> jobs = clsAiVoice.Start(s, parts, token);
                using (WaveOut device = new WaveOut())
                {
                    for (int i = 0; i < parts.Count; i++)
                    {
                        byte[] answer;
                        // A failed clip still lets already queued audio finish before the error
                        // surfaces. Cancellation skips that drain.
                        try { answer = Wait(jobs[i], token); }
                        catch (OperationCanceledException) { throw; }
                        catch (Exception) { device.Drain(token); throw; }

                        // Fires once, on this worker thread, when the first clip has arrived and
                        // before it sounds.
                        if (i == 0 && started != null) started((int)clock.ElapsedMilliseconds);

                        WavPcm wav = clsAiVoice.ReadWav(answer);
                        if (wav != null)
                        {
                            device.Write(wav, wav.Data, token);
                            // The pause goes in as silence in the clip's own format, so it is
                            // timed by the stream itself.
                            if (parts[i].PauseMs > 0) device.Write(wav, wav.Silence(parts[i].PauseMs), token);
                        }
                        else
                        {
                            /* Not a WAV: let the device finish what it has queued, then
                             * play the clip as mp3 and wait out its length and pause. */
                            device.Drain(token);
                            PlayMp3(answer, ui, token);
                            Sleep(parts[i].PauseMs, token);
                        }
                    }
                    device.Drain(token);
                }
            }
            catch (OperationCanceledException) { }
            catch (AggregateException ex) { if (!(ex.GetBaseException() is OperationCanceledException)) fault = ex.GetBaseException(); }
            catch (Exception ex) { fault = ex; }

            /* A cancelled answer never reports to its caller. */
            if (!token.IsCancellationRequested && done != null) done(fault);
        }

        private static byte[] Wait(Task<byte[]> job, CancellationToken token)
        {
            // A cancelled wait throws OperationCanceledException. A failed request is unwrapped to
            // its base exception.
            try { job.Wait(token); }
            catch (AggregateException ex) { throw ex.GetBaseException(); }
            return job.Result;
        }

        private static void Sleep(int ms, CancellationToken token)
        {
            // WaitOne returns true only when the token is signalled. Otherwise the full time
            // passes.
            if (ms > 0 && token.WaitHandle.WaitOne(ms)) token.ThrowIfCancellationRequested();
        }

        /* The MCI player is driven on the caller's UI thread when there is one, and a stop
         * after cancelling is posted to that same thread. */
        private static void PlayMp3(byte[] audio, SynchronizationContext ui, CancellationToken token)
        {
            int length = 0;
            Exception failed = null;
            Action play = () => { try { length = clsAiAudio.PlayMp3(audio); } catch (Exception ex) { failed = ex; } };
            // Send blocks until the player has started, so length and failed are set before they
            // are read.
            if (ui != null) ui.Send(delegate { play(); }, null);
            else play();
            if (failed != null) throw failed;

            // Waits the clip length plus 100 ms. An unknown length waits 3 seconds.
            try { Sleep(length > 0 ? length + 100 : 3000, token); }
            catch (OperationCanceledException)
            {
                // Posted rather than sent, so the cancelling worker never waits on the UI thread.
                if (ui != null) ui.Post(delegate { clsAiAudio.StopMp3(); }, null);
                throw;
            }
        }
    }
}
