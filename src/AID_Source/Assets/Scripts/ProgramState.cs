namespace Assets.Scripts
{
    //Where a product's download and update stand
    public enum ProgramState { NotDownloaded, Downloading, Paused, Downloaded, Verifying, Installing, Latest, Error }
}
